/*
 * Flips a TextMeshPro label between red and white every 0.4 seconds while the component is
 * enabled: enabling starts the loop, and disabling stops it and clears the handle.
 */
using System.Collections;
using UnityEngine;
using TMPro;

namespace CyreLor
{
	public class ClassesTextBlincker : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI captionLabel;

		private Coroutine blinkerCoroutine;



		private void OnEnable()
		{
			if(gameObject.activeSelf)
			{
				blinkerCoroutine = StartCoroutine(blinker());
			}
		}

		private void OnDisable()
		{
			if(blinkerCoroutine != null)
			{
				StopCoroutine(blinkerCoroutine);
				blinkerCoroutine = null;
			}
		}


		private IEnumerator blinker()
		{
		    while (true)
		    {
		        // Any colour other than exact red, including the label's starting colour, turns
		        // red, so the first step is to red unless the label already is red.
		        if(captionLabel.color == Color.red)
		        {
		        	captionLabel.color = Color.white;
		        }
		        else
		        {
		        	captionLabel.color = Color.red;
		        }

				yield return new WaitForSeconds(0.4f);
		    }
		}
	}
}
