/*
 * Runs one round of a piece-dragging scene picked by the static NumIndex. Awake binds the
 * armature, tip object and four piece sprites for that index, and Start begins a coroutine chain:
 * the character walks in, voice clips play, and the MagicBox animations drive each other through
 * their completion listener until openBox drops the pieces under gravity. Update then lets the
 * player drag one piece at a time, enabling the matching collision_N box while it is held.
 * finishCount and effectFinishCount are public statics that this class resets and reads but never
 * increments; past 3 they start GameEnd and its prefab shower, and past 24 they return to the
 * loading scene.
 */
using System;
using System.Collections;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Write_Pin : MonoBehaviour
{
	/// <summary>
	/// An empty GUIStyle has no background, so the button in OnGUI draws only the texture.
	/// </summary>
	private GUIStyle _style = new GUIStyle();
	/// <summary>
	/// Zero-based selector; Awake adds 1 to build names, so 6 gives "ani_7", "pinnum_tip_7" and
	/// "Sprites/pin_7/1". Both audio switches handle 0 to 9.
	/// </summary>
	public static int NumIndex = 6;

	private UnityArmatureComponent targetAni;

	private GameObject pinObjectbg;
	private GameObject pinObjctbg0;

	private GameObject pin_1, pin_2, pin_3, pin_4;

	private ParticleSystem breakEffect;

	/// <summary>
	/// Set on press and cleared on release or once a piece is grabbed, so the overlap scan in
	/// Update runs only between a press and a pick-up.
	/// </summary>
	private bool isTouched = false;

	/// <summary>
	/// True while a piece is held; with _objectMove it gates the step that moves the piece to the
	/// pointer.
	/// </summary>
	private bool isMouseDown = false;

	private UnityArmatureComponent _star;

	private bool isEnd = false;

	public Texture _pic;

	private GameObject game_mask;
	private GameObject game_edge_1;
	private GameObject game_edge_2;

	/// <summary>
	/// While true, the held piece stops following the pointer; this class only clears it, on every
	/// release.
	/// </summary>
	public static bool isFinished = false;

	public static int finishCount = 0;

	public static int effectFinishCount = 0;

	private UnityArmatureComponent magicBox;

	private GameObject AudioPlayerWalk;

    private UnityArmatureComponent guangquan;

    void OnGUI()
    {
		// The rect takes the texture's pixel size at (25, 80); Awake has already replaced _pic
		// with the loaded texture.
		if (GUI.Button(new Rect(25f, 80f, _pic.width, _pic.height), _pic,_style))
		{
			Write_Loading.curGameName = "write_main";
			SceneManager.LoadScene("Write_Loading");
		}
	}

	void Awake()
	{
		// The statics outlive a scene load, so each run of the scene starts them from zero here.
		isTouched = false;
		isMouseDown = false;
		isEnd = false;
		finishCount = 0;
		effectFinishCount = 0;
		isFinished = false;
		_objectMove = null;
		targetAni = GameObject.Find("ani_" + (NumIndex + 1)).GetComponent<UnityArmatureComponent>();
		pinObjectbg = GameObject.Find("pinnum_tip_" + (NumIndex + 1));
		pinObjctbg0 = GameObject.Find("pinnum_tip_0");
		// The chosen tip is placed where pinnum_tip_0 sits, which is also where gameStar walks the
		// character.
		pinObjectbg.transform.position = pinObjctbg0.transform.position;
		pin_1 = GameObject.Find("pin_1");
		pin_2 = GameObject.Find("pin_2");
		pin_3 = GameObject.Find("pin_3");
		pin_4 = GameObject.Find("pin_4");
		pin_1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/pin_" + (NumIndex + 1) + "/" + 1);
		pin_2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/pin_" + (NumIndex + 1) + "/" + 2);
		pin_3.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/pin_" + (NumIndex + 1) + "/" + 3);
		pin_4.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/pin_" + (NumIndex + 1) + "/" + 4);
		breakEffect = GameObject.Find("breakEffect").GetComponent<ParticleSystem>();
		// The effect stays stopped until the box's animation "5" completes.
		breakEffect.Stop();
		// Each collision box is enabled only while its same-numbered piece is held; resetCollision
		// turns all four off on release.
		GameObject.Find("collision_1").GetComponent<BoxCollider2D>().enabled = false;
		GameObject.Find("collision_2").GetComponent<BoxCollider2D>().enabled = false;
		GameObject.Find("collision_3").GetComponent<BoxCollider2D>().enabled = false;
		GameObject.Find("collision_4").GetComponent<BoxCollider2D>().enabled = false;
		_star = GameObject.Find("star").GetComponent<UnityArmatureComponent>();
		_star.gameObject.SetActive(false);
		_pic = Resources.Load<Texture>("Sprites/return_main");
		game_mask = GameObject.Find("game_mask");
		game_mask.SetActive(false);
		game_edge_1 = GameObject.Find("Edge_1");
		game_edge_2 = GameObject.Find("Edge_2");
        AudioPlayerWalk = GameObject.Find("AudioPlayerWalk");
        guangquan = GameObject.Find("guangquan").GetComponent<UnityArmatureComponent>();
        // Kept at 0.01 scale until GameEnd restores it to 1.
        guangquan.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1);
    }

	void Start()
	{
		magicBox = GameObject.Find("MagicBox").GetComponent<UnityArmatureComponent>();
		// Registered in Start, after Awake has found the other objects, and before gameStar starts
		// the box's first animation.
		magicBox.AddEventListener(EventObject.COMPLETE, BoxAnimationEventHandler);
		StartCoroutine(gameStar());
	}

	/// <summary>
	/// The box animations feed each other: gameStar plays "4"; when it completes "5" plays; "5"
	/// completing fires the effect and openBox, which plays "6"; "6" completing returns to "2".
	/// </summary>
	void BoxAnimationEventHandler(string type, EventObject eventObject)
	{
		if (type == EventObject.COMPLETE)
		{
			if (eventObject.animationState.name == "2")
			{
				// Within one sorting layer, -48 puts the box behind released pieces at -45;
				// gameStar had raised it to -30.
				magicBox.sortingOrder = -48;
			}
			else if (eventObject.animationState.name == "4")
			{
				AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/pin/bajian_1"), new Vector3(0f, 0f, -10f));
				magicBox.animation.Play("5", -1);
			}
			else if(eventObject.animationState.name == "5")
			{
				AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/pin/jianhurt"), new Vector3(0f, 0f, -10f));
				breakEffect.Play();
				StartCoroutine(openBox());
			}
			else if(eventObject.animationState.name == "6")
			{
				magicBox.animation.Play("2", -1);
				// A time of 0 makes pinnum_tip_0 transparent at once.
				iTween.FadeTo(GameObject.Find("pinnum_tip_0"), 0, 0);
			}
		}
	}

	/// <summary>
	/// One second after the break effect the box plays "6". 0.8 s later all four pieces get physics
	/// with gravity 1 and fall. After another 0.5 s the second voice clip plays, and when it ends
	/// gravity goes back to 0, so pieces are no longer pulled down while being dragged.
	/// </summary>
	IEnumerator openBox()
	{
		yield return new WaitForSeconds(1f);
		AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/pin/bajian"), new Vector3(0f, 0f, -10f));
		magicBox.animation.Play("6", -1);
		yield return new WaitForSeconds(0.8f);
		AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/pin/au_diao"), new Vector3(0f, 0f, -10f));
		pin_1.GetComponent<Rigidbody2D>().simulated = true;
		pin_2.GetComponent<Rigidbody2D>().simulated = true;
		pin_3.GetComponent<Rigidbody2D>().simulated = true;
		pin_4.GetComponent<Rigidbody2D>().simulated = true;
		pin_1.GetComponent<Rigidbody2D>().gravityScale = 1f;
		pin_2.GetComponent<Rigidbody2D>().gravityScale = 1f;
		pin_3.GetComponent<Rigidbody2D>().gravityScale = 1f;
		pin_4.GetComponent<Rigidbody2D>().gravityScale = 1f;

 		yield return new WaitForSeconds(0.5f);
		float audioTime = showStepAudio_2();
		yield return new WaitForSeconds(audioTime);
		pin_1.GetComponent<Rigidbody2D>().gravityScale = 0f;
		pin_2.GetComponent<Rigidbody2D>().gravityScale = 0f;
		pin_3.GetComponent<Rigidbody2D>().gravityScale = 0f;
		pin_4.GetComponent<Rigidbody2D>().gravityScale = 0f;
		yield return null;
	}

	/// <summary>
	/// Plays the first voice clip for NumIndex and returns its length in seconds so the caller can
	/// wait exactly that long; index 6 loads "magic_7".
	/// </summary>
	private float showStepAudio_1()
	{
		switch (NumIndex)
        {
			case 0:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_1");
				break;
			case 1:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_2");
				break;
			case 2:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_3");
				break;
			case 3:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_4");
				break;
			case 4:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_5");
				break;
			case 5:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_6");
				break;
			case 6:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_7");
				break;
			case 7:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_8");
				break;
			case 8:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_9");
				break;
			case 9:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_10");
				break;
        }
		 
		AudioSource.PlayClipAtPoint(_game_audio, new Vector3(0f,0f,-10f));
		return _game_audio.length;
	}

	/// <summary>
	/// Same pattern with the second clip set; index 6 loads "magic_27" and index 9 loads
	/// "magic_210".
	/// </summary>
	private float showStepAudio_2()
	{
		switch (NumIndex)
		{
			case 0:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_21");
				break;
			case 1:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_22");
				break;
			case 2:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_23");
				break;
			case 3:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_24");
				break;
			case 4:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_25");
				break;
			case 5:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_26");
				break;
			case 6:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_27");
				break;
			case 7:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_28");
				break;
			case 8:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_29");
				break;
			case 9:
				_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_210");
				break;
		}
		AudioSource.PlayClipAtPoint(_game_audio, new Vector3(0f, 0f, -10f));
		return _game_audio.length;
	}

	/// <summary>
	/// The character walks to (-2.5, -2) over 2 s while the box plays "2", then speaks its clip and
	/// the help clip. It walks to pinnum_tip_0 in 1 s, and 0.5 s later the box's "4" starts the
	/// listener chain. After 0.2 s the box is raised, the tip is shrunk to zero scale and the
	/// character is hidden.
	/// </summary>
	IEnumerator gameStar()
	{
		AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/pin/open_box"), new Vector3(0f, 0f, -10f));
		magicBox.animation.Play("2", -1);
		iTween.MoveTo(targetAni.gameObject, iTween.Hash("position", new Vector3(-2.5f, -2f, 0f), "easeType", iTween.EaseType.linear, "time", 2f));
		yield return new WaitForSeconds(2f);
		// AudioPlayerWalk is active only during the two walks.
		AudioPlayerWalk.SetActive(false);
		targetAni.animation.Play("4", 0);
		float audio_time = showStepAudio_1();
		yield return new WaitForSeconds(audio_time);

		_game_audio = Resources.Load<AudioClip>("Audios/mosu/magic_help");
		AudioSource.PlayClipAtPoint(_game_audio, new Vector3(0f, 0f, -10f));
		yield return new WaitForSeconds(_game_audio.length);
		targetAni.animation.Play("3", 0);
		AudioPlayerWalk.SetActive(true);
		iTween.MoveTo(targetAni.gameObject, iTween.Hash("position", GameObject.Find("pinnum_tip_0").transform.position, "easeType", iTween.EaseType.linear, "time", 1f));
		yield return new WaitForSeconds(1f);
		AudioPlayerWalk.SetActive(false);
		targetAni.animation.Play("1", -1);
		yield return new WaitForSeconds(0.5f);
		AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/pin/open_box"), new Vector3(0f, 0f, -10f));
		magicBox.animation.Play("4", -1);
		yield return new WaitForSeconds(0.2f);
		magicBox.sortingOrder = -30;
		GameObject.Find("pinnum_tip_0").transform.localScale = Vector3.zero;
		targetAni.gameObject.SetActive(false);
		yield return null;
	}

	/// <summary>
	/// Called on every mouse release so no piece's collision box stays on after it is dropped.
	/// </summary>
	void resetCollision()
	{
		GameObject.Find("collision_1").GetComponent<BoxCollider2D>().enabled = false;
		GameObject.Find("collision_2").GetComponent<BoxCollider2D>().enabled = false;
		GameObject.Find("collision_3").GetComponent<BoxCollider2D>().enabled = false;
		GameObject.Find("collision_4").GetComponent<BoxCollider2D>().enabled = false;
	}

	/// <summary>
	/// Started once, guarded by isEnd. The light ring plays for 2 s. The star and character
	/// reappear, the pieces and chosen tip are hidden, and the box fades out over 2 s. The finish
	/// clip then plays, after which the character walks off to (9, -2) over 5 s and the prefab
	/// shower starts without waiting for the walk.
	/// </summary>
	IEnumerator GameEnd()
	{
		iTween.FadeTo(GameObject.Find("pinnum_tip_0"), 1f,0.1f);
		guangquan.gameObject.transform.localScale = new Vector3(1, 1, 1);
		AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/pin/finish_effect"), new Vector3(0f, 0f, -10f));
		guangquan.animation.Play("1", 1);
		yield return new WaitForSeconds(2f);
		_star.gameObject.SetActive(true);
		AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/pin/au_paishou"), new Vector3(0f, 0f, -10f));
		targetAni.gameObject.SetActive(true);
        guangquan.gameObject.SetActive(false);
		pin_1.SetActive(false);
		pin_2.SetActive(false);
		pin_3.SetActive(false);
		pin_4.SetActive(false);
		pinObjectbg.SetActive(false);
		iTween.FadeTo(GameObject.Find("magic_box_bg"), 0f, 2f);
		iTween.FadeTo(magicBox.gameObject, 0f, 2f);
		targetAni.animation.Play("4", 0);
		_game_audio = Resources.Load<AudioClip>("Audios/mosu/finish_mosu");
		AudioSource.PlayClipAtPoint(_game_audio, new Vector3(0f, 0f, -10f));
		yield return new WaitForSeconds(_game_audio.length);
		targetAni.animation.Play("3", -1);
		iTween.MoveTo(targetAni.gameObject, iTween.Hash("position", new Vector3(9f, -2f, 0f), "time", 5f, "easeType", iTween.EaseType.linear));
		_star.gameObject.SetActive(false);
		StartCoroutine(showEndObjects());
		yield return null;
	}

	IEnumerator showEndObjects()
	{
		game_edge_1.SetActive(false);
		game_mask.SetActive(true);
		// Integer Random.Range(1, 100) returns 1 to 99; the 49 even values give gifts and the 50
		// odd values give bubbles, and all 25 spawns share that choice.
		int randNum = UnityEngine.Random.Range(1, 100) % 2;
		for(int i = 0; i < 25; i++)
		{
			if (randNum == 0)
			{
				GameObject giftObj = Resources.Load<GameObject>("Prefabs/EndGift");
				// Integer Random.Range(-2, 2) returns -2 to 1, so each spawn starts at one of four
				// x positions, at y = -3.
				GameObject giftInstance = Instantiate(giftObj, new Vector3(UnityEngine.Random.Range(-2, 2), -3f, 0f), Quaternion.identity);
				giftInstance.GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 50f));
			}
			else
			{
				GameObject bubbleObj = Resources.Load<GameObject>("Prefabs/EndBubble");
				GameObject bubbleInstance = Instantiate(bubbleObj, new Vector3(UnityEngine.Random.Range(-2, 2), -3f, 0f), Quaternion.identity);
				bubbleInstance.GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 50f));
			}
			yield return new WaitForSeconds(1f);
			// The tip voice plays only once, after the first spawn's one-second wait.
			if(isShowEndTip == false)
            {
				isShowEndTip = true;
				if (randNum == 0)
				{
					AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/mosu/touched_gift"), new Vector3(0f, 0f, -10f));
				}
				else
				{
					AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audios/mosu/touched_bubble"), new Vector3(0f, 0f, -10f));
				}
			}
		}
		yield return null;
	}

	/// <summary>
	/// ShowIndex cycles 0 to 9: an unset key reads as 0 and is stored as 1, and 9 wraps to 0. The
	/// new value is saved before the scene load.
	/// </summary>
	IEnumerator ReturnMain()
	{
		int index = PlayerPrefs.GetInt("ShowIndex",0);
		if(index == 9)
        {
			index = 0;
        }
		else
        {
			index++;
        }
		PlayerPrefs.SetInt("ShowIndex", index);
		Write_Loading.curGameName = "write_main";
		SceneManager.LoadScene("Write_Loading");
		yield return null;
	}

	bool isShowEndTip = false;
	AudioClip _game_audio;

	/// <summary>
	/// The piece being dragged, or null when none is held.
	/// </summary>
	private GameObject _objectMove = null;

	/// <summary>
	/// Release is handled before the scan, so a press and release in the same frame clear isTouched
	/// and grab nothing.
	/// </summary>
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			isTouched = true;
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			isTouched = false;
			isMouseDown = false;
			resetCollision();
			if (_objectMove != null)
            {
				// A dropped piece returns to order -45 from the 1000 it had while held.
				_objectMove.GetComponent<SpriteRenderer>().sortingOrder = -45;
            }
			_objectMove = null;
			isFinished = false;
		}
		if(isTouched == true)
        {
			// Every collider under the pointer is checked; if several pieces match, the last one
			// in the array becomes _objectMove.
			Collider2D[] colliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
			if (colliders.Length != 0)
			{
				foreach (Collider2D item in colliders)
				{
					if (item.gameObject.name.Contains("pin_1"))
					{
						isMouseDown = true;
						isTouched = false;
						_objectMove = item.gameObject;
						_objectMove.GetComponent<SpriteRenderer>().sortingOrder = 1000;
						// Rotation is reset so the held piece is upright whatever it turned to
						// while falling.
						_objectMove.transform.rotation = Quaternion.identity;
						GameObject.Find("collision_1").GetComponent<BoxCollider2D>().enabled = true;
					}
					else if(item.gameObject.name.Contains("pin_2"))
                    {
						isMouseDown = true;
						isTouched = false;
						_objectMove = item.gameObject;
						_objectMove.transform.rotation = Quaternion.identity;
						_objectMove.GetComponent<SpriteRenderer>().sortingOrder = 1000;
						GameObject.Find("collision_2").GetComponent<BoxCollider2D>().enabled = true;
					}
					else if (item.gameObject.name.Contains("pin_3"))
					{
						isMouseDown = true;
						isTouched = false;
						_objectMove = item.gameObject;
						_objectMove.transform.rotation = Quaternion.identity;
						_objectMove.GetComponent<SpriteRenderer>().sortingOrder = 1000;
						GameObject.Find("collision_3").GetComponent<BoxCollider2D>().enabled = true;
					}
					else if (item.gameObject.name.Contains("pin_4"))
					{
						isMouseDown = true;
						isTouched = false;
						_objectMove = item.gameObject;
						_objectMove.transform.rotation = Quaternion.identity;
						_objectMove.GetComponent<SpriteRenderer>().sortingOrder = 1000;
						GameObject.Find("collision_4").GetComponent<BoxCollider2D>().enabled = true;
					}
				}
			}
		}
		
		// The piece follows only while its CircleCollider2D is enabled and isFinished is false.
		if (isFinished == false && isMouseDown == true && _objectMove!=null && _objectMove.GetComponent<CircleCollider2D>().enabled == true )
		{
			// The z offset puts the world point farClipPlane units in front of the camera; for an
			// unrotated orthographic camera only z changes, not x or y.
			_objectMove.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, Camera.main.farClipPlane));
		}
		// More than 3 means four counts. isEnd stops GameEnd from being started again on later
		// frames.
		if(finishCount > 3 && isEnd == false)
        {
			isEnd = true;
			StartCoroutine(GameEnd());
        }
		// More than 24 means 25 counts, the same number as the objects showEndObjects spawns.
		if(effectFinishCount > 24)
        {
			StartCoroutine(ReturnMain());
        }

	}
}
