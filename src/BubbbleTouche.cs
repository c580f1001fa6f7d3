/*
 * A floating bubble that pops once, either when clicked or after 20 seconds. When it pops it plays
 * a pop animation, a sound and a firework, then increments effectFinishCount on both Write_Pin and
 * Write_Pin_1. Awake pushes it with a random force and prepares a stopped firework as its child,
 * Start picks its look, and Update keeps it from tipping too far.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class BubbbleTouche : MonoBehaviour
{
    UnityArmatureComponent ani;
    int aniNum;

    /// <summary>
    /// Shared by both pop paths, so whichever comes first wins and the other does nothing.
    /// </summary>
    bool isExplred;
   
    ParticleSystem effect;

    void Awake()
    {
        isExplred = false;

        ani = gameObject.GetComponent<UnityArmatureComponent>();
        // Integer Range excludes the upper bound, so the x force is -100 to 99 and the y force is
        // 30 to 199.
        gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-100, 100), Random.Range(30, 200)));

        int num = Random.Range(0, 4);

        // num is 0 to 3, and 0 falls through to default, so each of the four colours is equally
        // likely.
        switch (num)
        {
            case 1:
                effect = Resources.Load<ParticleSystem>("Prefabs/FireworkGreen");
                break;
            case 2:
                effect = Resources.Load<ParticleSystem>("Prefabs/FireworkPurple");
                break;
            case 3:
                effect = Resources.Load<ParticleSystem>("Prefabs/FireworkRed");
                break;
            default:
                effect = Resources.Load<ParticleSystem>("Prefabs/FireworkYellow");
                break;
        }

        // Spawned at the bubble and parented to it so that it follows, then stopped until the pop.
        effect = Instantiate(effect, transform.position, Quaternion.identity);
        effect.transform.parent = transform;

        effect.Stop();
    }

    // Use this for initialization
    void Start ()
    {
        StartCoroutine(showAction());
    }

    void OnMouseDown ()
    {
        StartCoroutine(touching());
    }

    IEnumerator touching()
    {
        if (isExplred == false)
        {
            isExplred = true;

            AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/gift/au_bubble"), new Vector3(0, 0, -10));

            ani.animation.Play((aniNum + 1).ToString());

            this.gameObject.GetComponent<Rigidbody2D>().simulated = false;

            yield return new WaitForSeconds(0.3f);

            effect.Play();

            yield return new WaitForSeconds(1.5f);

            Write_Pin.effectFinishCount++;
            Write_Pin_1.effectFinishCount++;
        }
        yield return null;
    }

    IEnumerator showAction()
    {
        // aniNum is 1, 3, 5 or 7; the matching pop animation is the next even number, so 3 pops
        // with 4.
        aniNum = Random.Range(0, 4) * 2 + 1;

        ani.animation.Play(aniNum.ToString());

        int rand = Random.Range(0, 5);
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/gift/show_gift_" + rand), new Vector3(0, 0, -5));

        yield return new WaitForSeconds(20f);

        if (isExplred == false)
        {
            isExplred = true;

            AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/gift/au_bubble"), new Vector3(0, 0, -10));

            ani.animation.Play((aniNum + 1).ToString());

            // Turning off physics freezes the bubble in place while it pops.
            this.gameObject.GetComponent<Rigidbody2D>().simulated = false;

            yield return new WaitForSeconds(0.3f);

            effect.Play();

            yield return new WaitForSeconds(1.5f);

            Write_Pin.effectFinishCount++;
            Write_Pin_1.effectFinishCount++;
        }

        yield return null;
    }
    // Update is called once per frame
    void Update ()
    {
        Debug.Log(gameObject.transform.localEulerAngles.z);

        float angleZ = gameObject.transform.localEulerAngles.z;
        // localEulerAngles.z runs from 0 to 360, and values over 180 map to negatives: 350 becomes
        // -10 and is kept, while 300 becomes -60 and is reset to upright.
        if (angleZ > 180)
            angleZ -= 360;

        if (angleZ > 45 || angleZ < -45)
        {
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }
}
