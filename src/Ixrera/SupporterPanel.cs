/*
 * Drives a popup panel of supporters. Awake writes four localized titles from the device language,
 * and Start places the popup at zero offset with unit scale. Update compares screen width and
 * height every frame. When the screen flips between wider and taller, the panel is hidden and
 * faded back in over about 0.3 s, and its vertical layout group and content size fitter are
 * switched off and on in later frames so the content is laid out again. Close destroys the whole
 * panel object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Ixrera
{
	public class SupporterPanel : MonoBehaviour {

		/// <summary>
		/// Holds the last class Update chose, which code only ever sets to Landscape or Portrait; a
		/// starting value that differs from the first frame's shape triggers a relayout on that
		/// frame.
		/// </summary>
		public ScreenOrientation lastOrientation;

		public Text txtTitle1;
		public Text txtTitle2;
		public Text txtTitle3;
		public Text txtTitle4;

		public RectTransform rtPopup;
		public GameObject contents;
		public CanvasGroup canvasGroup;

		/// <summary>
		/// Same language branches as the supporter cards; any language not listed gets the English
		/// titles.
		/// </summary>
		void Awake(){

			SystemLanguage deviceLanguage = Application.systemLanguage;

			if (deviceLanguage == SystemLanguage.Korean) {

				txtTitle1.text = "도움주신 분들";
				txtTitle2.text = "IXRERA <color=RED>♥</color>";
				txtTitle3.text = "감사합니다.";
				txtTitle4.text = "IXRERA의 친구들을 소개합니다.";

			} else if (deviceLanguage == SystemLanguage.French) {

				txtTitle1.text = "LES EMPLOYES DE IXRERA";
				txtTitle2.text = "IXRERA <color=RED>♥</color> nos supporters";
				txtTitle3.text = "MERCI";
				txtTitle4.text = "Présentez les employés de IXRERA.";

			} else if (deviceLanguage == SystemLanguage.German) {

				txtTitle1.text = "IXRERA-MENSCHEN";
				txtTitle2.text = "IXRERA <color=RED>♥</color> unsere Unterstützer";
				txtTitle3.text = "DANKE";
				txtTitle4.text = "Vorstellung der Menschen von IXRERA";

			} else if (deviceLanguage == SystemLanguage.Japanese) {

				txtTitle1.text = "IXRERAの人々";
				txtTitle2.text = "IXRERA <color=RED>♥</color> 当社のサポーターの皆様";
				txtTitle3.text = "ありがとうございます";
				txtTitle4.text = "IXRERAの人々をご紹介します。";

			} else if (deviceLanguage == SystemLanguage.Spanish) {

				txtTitle1.text = "PERSONAS IXRERA";
				txtTitle2.text = "IXRERA <color=RED>♥</color> nuestros partidarios";
				txtTitle3.text = "GRACIAS";
				txtTitle4.text = "Presenta a las personas de IXRERA";

			} else if (deviceLanguage == SystemLanguage.ChineseSimplified) {

				txtTitle1.text = "IXRERA 人物";
				txtTitle2.text = "IXRERA <color=RED>♥</color> 我们的支持者";
				txtTitle3.text = "谢谢您";
				txtTitle4.text = "介绍 IXRERA 的人物。";

			} else if (deviceLanguage == SystemLanguage.ChineseTraditional) {

				txtTitle1.text = "IXRERA 人";
				txtTitle2.text = "IXRERA <color=RED>♥</color> 我們的支持者";
				txtTitle3.text = "多謝";
				txtTitle4.text = "介紹 IXRERA 的人。";

			} else if (deviceLanguage == SystemLanguage.Indonesian) {

				txtTitle1.text = "KOMUNITAS IXRERA";
				txtTitle2.text = "IXRERA <color=RED>♥</color> pendukung kami";
				txtTitle3.text = "TERIMA KASIH";
				txtTitle4.text = "Perkenalkan komunitas IXRERA.";

			} else if (deviceLanguage == SystemLanguage.Thai) {

				txtTitle1.text = "IXRERA PEOPLE";
				txtTitle2.text = "IXRERA <color=RED>♥</color> ผู้สนับสนุนเราทุกท่าน";
				txtTitle3.text = "ขอขอบคุณ";
				txtTitle4.text = "เปิดตัวผู้คนของ IXRERA";

			} else {

				txtTitle1.text = "IXRERA PEOPLE";
				txtTitle2.text = "IXRERA <color=RED>♥</color> our supporters";
				txtTitle3.text = "THANK YOU";
				txtTitle4.text = "Introduce IXRERA’s people.";

			}

		}

		/// <summary>
		/// Runs after Awake and resets the popup to zero position and scale one, wherever it was
		/// placed before.
		/// </summary>
		void Start(){

			rtPopup.localPosition = Vector3.zero;
			rtPopup.anchoredPosition = Vector2.zero;
			rtPopup.localScale = Vector3.one;

		}

		void Update(){

			// A square screen, with width equal to height, counts as portrait; the check runs
			// every frame but acts only when the class changes.
			if (Screen.width > Screen.height) { 

				if (lastOrientation != ScreenOrientation.Landscape) {

					lastOrientation = ScreenOrientation.Landscape;
					OnOrientationChanged();

				}

			} else {

				if (lastOrientation != ScreenOrientation.Portrait) {

					lastOrientation = ScreenOrientation.Portrait;
					OnOrientationChanged();

				}

			}

		}

		/// <summary>
		/// Destroying the GameObject also stops any fade or relayout coroutine still running on it.
		/// </summary>
		public void Close(){

			Destroy (gameObject);

		}

		void OnOrientationChanged(){

			StartCoroutine (_onOrientationChanged ());

		}

		/// <summary>
		/// Alpha is forced to 0 first so the panel stays invisible while its layout is redone, and
		/// the fade runs alongside this coroutine.
		/// </summary>
		IEnumerator _onOrientationChanged(){

			canvasGroup.alpha = 0f;

			StartCoroutine (alphaFade (1f));

			// Each wait lets a frame finish, so the layout group reset and the size fitter reset
			// happen in separate frames, with the fitter reset last.
			yield return new WaitForEndOfFrame ();

			// Turning the component off and back on makes it lay out again; GetComponent finding
			// no VerticalLayoutGroup here would make this line throw.
			contents.GetComponent<VerticalLayoutGroup> ().enabled = false;
			contents.GetComponent<VerticalLayoutGroup> ().enabled = true;

			yield return new WaitForEndOfFrame ();

			// Reset one frame after the layout group; this line also throws if contents has no
			// ContentSizeFitter.
			contents.GetComponent<ContentSizeFitter> ().enabled = false;
			contents.GetComponent<ContentSizeFitter> ().enabled = true;

		}

		/// <summary>
		/// Eases canvasGroup.alpha toward alpha each frame; after 0.3 s the two are equal and it
		/// ends.
		/// </summary>
		IEnumerator alphaFade(float alpha) {

			var start = Time.time;
			while (canvasGroup.alpha != alpha) {

				var elapsed = Time.time - start;

				var duration = 0.3f;

				float normalisedTime = Mathf.Clamp (elapsed / duration, 0f, 1f);

				// Lerps from the current alpha rather than the starting one, so each step grows as
				// time passes; for example, alpha 0.2 at 0.15 s gives 0.2 + 0.5 × 0.8 = 0.6.
				canvasGroup.alpha = Mathf.Lerp (canvasGroup.alpha, alpha, normalisedTime);

				yield return null;

			}

			yield return true;

		}

	}

}
