/*
 * Plays the general button click sound when a single touch ends over an interactable Button. The
 * touch is read through the extended input module on the current EventSystem. Buttons in the
 * serialized blacklist stay silent, and other code can add or remove them at runtime.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts {
	public class ButtonAudioPlayer : MonoBehaviour {

		[SerializeField]
		private List<Button> _blackList;

		public void Update()
		{
			// Two or more simultaneous touches skip the whole check, so multi-touch never triggers
			// the sound.
			if (Input.touchCount == 1) //prevent other touchs
			{
				//check for the first touch (this will be skipped if there is no touch)
				if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					bool pressed = false, released = false;
					var pointerForTouch = EventSystem.current.gameObject.GetComponent<StandaloneInputModuleExtended>().GetTouchPointerEventDataPublic(Input.GetTouch(0), out pressed, out released);

					if (pointerForTouch != null)
					{
						if (released)
						{
							if (pointerForTouch.pointerCurrentRaycast.gameObject != null)
							{
								if (pointerForTouch.pointerCurrentRaycast.gameObject.GetComponent<Button>() != null)
								{
									// A null blacklist silences every button, not only the listed
									// ones.
									if (_blackList == null || _blackList.Contains(pointerForTouch.pointerCurrentRaycast.gameObject.GetComponent <Button>()))
									{
										return;
									}

									// Disabled buttons stay silent even when the touch lands on
									// them.
									if (!pointerForTouch.pointerCurrentRaycast.gameObject.GetComponent<Button>().interactable)
									{
										return;
									}

									GameController.Instance.AudioController.GeneralButtonAudioSource.Play(); //play audio
								}
							}
						}
					}
				}
			}
		}

		public void AddButtonToAudioBlacklist(Button button)
		{
			_blackList.Add(button);
		}

		public void RemoveButtonFromAudioBlacklist(Button button)
		{
			_blackList.Remove(button);
		}
	}
}
