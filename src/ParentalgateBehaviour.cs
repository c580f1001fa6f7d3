/*
 * A division question gate: OnEnable shows a product and one factor, and the player must press the
 * other factor. A correct answer runs the stored correct callback and destroys the gate. A wrong
 * answer, or closing, runs the cancel callback and destroys it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;


public class ParentalgateBehaviour : MonoBehaviour
{
	public Text textQuestion1;
	public Text textQuestion2;
	public Text textAnswer;

    private int answer;
	private int result;
	private int secondResult;

	private bool isShowParentalgate;
	private Action correctAction;
	private Action cancelAction;

	public bool IsShowParentalgate
    {
		get
        {
			return isShowParentalgate;
        }
    }

	void Awake()
    {		
		isShowParentalgate = false;
    }

	void OnEnable()
	{
		// Integer Range excludes 9, so both numbers are 1 to 8; for example, factor 3 and answer 7
		// show "21" and "3", and 7 is correct. A new question is made each time the object is
		// enabled.
		int factor = UnityEngine.Random.Range(1, 9);
		answer = UnityEngine.Random.Range(1, 9);

		int product = factor * answer;

		textQuestion1.text = product.ToString();
		textQuestion2.text = factor.ToString();

		textAnswer.text = string.Empty;

		result = -1;
        secondResult = -1;
	}

	public void ShowParentalgate(Action correctAction,  Action cancelAction = null)
    {
		this.correctAction = correctAction;
		this.cancelAction = cancelAction;

		// Activating the object runs OnEnable, which draws a fresh question.
		this.gameObject.SetActive(true);
        isShowParentalgate = true;
    }

	private void CheckAnswer(int num)
	{
		// For two-digit answers the first press is the tens digit and the second the units, so 1
		// then 2 shows "12" and is checked as 12; a first press of 0 fails at once.
		if (answer >= 10)
		{
			if (result == -1)
            {
				result = num;
				textAnswer.text = result.ToString();
            }
			else
            {
				secondResult = num;
				textAnswer.text = result + secondResult.ToString();
            }

			if(result == 0)
			{
				StartCoroutine(AnswerWrong());
				return;
			}

			if (secondResult > -1)
            {
                if (answer == result * 10 + secondResult)
                {
                    StartCoroutine(AnswerCorrect());
                    return;
                }

				StartCoroutine(AnswerWrong());
            }
        }
        else
        {
            // A single press decides the result, right or wrong.
            result = num;
            textAnswer.text = result.ToString();

			if (result == answer)
            {
                StartCoroutine(AnswerCorrect());
            }
            else
            {
                StartCoroutine(AnswerWrong());
            }
        }
	}

	IEnumerator AnswerCorrect()
	{
		yield return new WaitForSeconds(0.1f);
		if (correctAction != null)
			correctAction();
		isShowParentalgate = false;
		yield return new WaitForSeconds(0.1f);
		Destroy(this.gameObject);
	}

	IEnumerator AnswerWrong()
	{
		yield return new WaitForSeconds(0.1f);
		this.gameObject.SetActive(false);

		if (cancelAction != null)
			cancelAction();
		isShowParentalgate = false;
		Destroy(this.gameObject, 0.1f);
	}

	public void OnClickAnswer(int index)
	{
		CheckAnswer(index);
	}

	public void OnBtnClose()
	{

		if (cancelAction != null)
			cancelAction();
		Destroy (this.gameObject);
	}
}
