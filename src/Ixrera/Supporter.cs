/*
 * Fills a supporter card's origin and language labels once, when the component awakes, using the
 * device's system language. Awake walks nine language flags in a fixed order and turns each set
 * flag into a localized language name through GetLanguageName, then joins the names with commas.
 * It next picks a sentence template for the device language, choosing female or male wording from
 * isFemale, and writes both labels. Korean, French, German, Japanese, Spanish, both Chinese
 * scripts, Indonesian and Thai each get their own text; every other language falls back to
 * English. Nothing here runs again later, so a change of language or flags after Awake leaves the
 * labels as they were.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Ixrera
{
	/// <summary>
	/// The txtFrom and txtLanguage fields must be assigned, because Awake writes to both without a
	/// check and fails if either is missing.
	/// </summary>
	public class Supporter : MonoBehaviour {

		public Image imgPicture;
		/// <summary>
		/// Only read here, never written: the Korean sentence is the one place its current text is
		/// used, so it must already hold the name when Awake runs.
		/// </summary>
		public Text txtName;
		public Text txtFrom;
		public Text txtLanguage;

		/// <summary>
		/// Inserted unchanged after the localized origin label; it is not translated.
		/// </summary>
		public string strFrom;
		/// <summary>
		/// Picks she or he wording in every branch except Korean, whose sentence has no pronoun and
		/// ignores this flag.
		/// </summary>
		public bool isFemale;

		/// <summary>
		/// Each flag adds one language name. The output order follows the checks in Awake, english
		/// first and german last, whatever order the flags were set in. Codes 0 to 8 passed to
		/// GetLanguageName match these flags in field order.
		/// </summary>
		public bool english;
		public bool filipino;
		public bool spanish;
		public bool chinese;
		public bool malay;
		public bool thai;
		public bool french;
		public bool japanese;
		public bool german;

		void Awake(){

			// Collects the localized names and stays empty when no flag is set.
			List<string> arr = new List<string> ();

			// Each code must match a branch in GetLanguageName; an unmatched code would yield an
			// empty string that is still joined in as a blank entry.
			if (english) {
				arr.Add (GetLanguageName (0));
			}
			if (filipino) {
				arr.Add (GetLanguageName (1));
			}
			if (spanish) {
				arr.Add (GetLanguageName (2));
			}
			if (chinese) {
				arr.Add (GetLanguageName (3));
			}
			if (malay) {
				arr.Add (GetLanguageName (4));
			}
			if (thai) {
				arr.Add (GetLanguageName (5));
			}
			if (french) {
				arr.Add (GetLanguageName (6));
			}
			if (japanese) {
				arr.Add (GetLanguageName (7));
			}
			if (german) {
				arr.Add (GetLanguageName (8));
			}

			// Joins with a bare comma and no space; for example, english and thai on a French
			// device give "anglais,thaï". With no flags set the result is empty, so the orange
			// span holds no text.
			string languages = string.Join(",", arr.ToArray());

			// Awake and GetLanguageName branch on this same property, so the language names and
			// the surrounding sentence come out in one language.
			SystemLanguage deviceLanguage = Application.systemLanguage;

			// Korean is the only branch that puts txtName.text into the sentence, and its template
			// uses the name in place of a pronoun.
			if (deviceLanguage == SystemLanguage.Korean) {
				
				txtFrom.text = string.Format("출신 : {0}", strFrom);
				txtLanguage.text = string.Format("{0}는\n<color='ORANGE'>{1}</color>를 지원합니다.", txtName.text, languages);

			} else if (deviceLanguage == SystemLanguage.French) {
				
				txtFrom.text = string.Format("De : {0}", strFrom);

				// With isFemale set and languages "anglais,espagnol", the label becomes "Elle nous
				// soutient", a newline, then the names wrapped in orange rich-text tags.
				if (isFemale) {
					
					txtLanguage.text = string.Format("Elle nous soutient \n<color='ORANGE'>{0}</color>", languages);
				
				} else {

					txtLanguage.text = string.Format("Il nous soutient \n<color='ORANGE'>{0}</color>", languages);

				}

			} else if (deviceLanguage == SystemLanguage.German) {
				
				txtFrom.text = string.Format("Von : {0}", strFrom);

				if (isFemale) {

					txtLanguage.text = string.Format("Sie unterstützt uns \n<color='ORANGE'>{0}</color>", languages);

				} else {

					txtLanguage.text = string.Format("Er unterstützt uns \n<color='ORANGE'>{0}</color>", languages);

				}

			} else if (deviceLanguage == SystemLanguage.Japanese) {
				
				txtFrom.text = string.Format("送信者 : {0}", strFrom);

				if (isFemale) {

					txtLanguage.text = string.Format("彼女は私たちをサポートしています \n<color='ORANGE'>{0}</color>", languages); 

				} else {

					txtLanguage.text = string.Format("彼は私たちを支援してくれる \n<color='ORANGE'>{0}</color>", languages);

				}

			} else if (deviceLanguage == SystemLanguage.Spanish) {
				
				// Spanish reuses the same "De" origin label as French; only the support sentence
				// differs.
				txtFrom.text = string.Format("De : {0}", strFrom);

				if (isFemale) {

					txtLanguage.text = string.Format("Ella nos apoya \n<color='ORANGE'>{0}</color>", languages);

				} else {

					txtLanguage.text = string.Format("Él nos apoya \n<color='ORANGE'>{0}</color>", languages);

				}

			} else if (deviceLanguage == SystemLanguage.ChineseSimplified) {
				
				txtFrom.text = string.Format("来自 : {0}", strFrom);

				if (isFemale) {

					txtLanguage.text = string.Format("她支持我们 \n<color='ORANGE'>{0}</color>", languages);

				} else {

					txtLanguage.text = string.Format("他支持我们 \n<color='ORANGE'>{0}</color>", languages);

				}

			} else if (deviceLanguage == SystemLanguage.ChineseTraditional) {
				
				// Traditional Chinese has its own strings, distinct from the simplified ones
				// above, so each script must be edited separately.
				txtFrom.text = string.Format("從 : {0}", strFrom);

				if (isFemale) {

					txtLanguage.text = string.Format("她支持我們 \n<color='ORANGE'>{0}</color>", languages);

				} else {

					txtLanguage.text = string.Format("他支持我們 \n<color='ORANGE'>{0}</color>", languages);

				}

			} else if (deviceLanguage == SystemLanguage.Indonesian) {
				
				txtFrom.text = string.Format("Dari : {0}", strFrom);

				if (isFemale) {

					txtLanguage.text = string.Format("Ia mendukung kami \n<color='ORANGE'>{0}</color>", languages);

				} else {

					txtLanguage.text = string.Format("Dia mendukung kami \n<color='ORANGE'>{0}</color>", languages);

				}

			} else if (deviceLanguage == SystemLanguage.Thai) {
				
				txtFrom.text = string.Format("จาก : {0}", strFrom);

				if (isFemale) {

					txtLanguage.text = string.Format("เธอสนับสนุนเรา \n<color='ORANGE'>{0}</color>", languages);

				} else {

					txtLanguage.text = string.Format("เขาสนับสนุนเรา \n<color='ORANGE'>{0}</color>", languages);

				}

			} else {
				
				// Fallback for every device language not matched above, English included.
				txtFrom.text = string.Format("From : {0}", strFrom);

				if (isFemale) {

					txtLanguage.text = string.Format("She supports us \n<color='ORANGE'>{0}</color>", languages);

				} else {

					txtLanguage.text = string.Format("He supports us \n<color='ORANGE'>{0}</color>", languages);

				}

			}

		}





		/// <summary>
		/// Maps a flag code from 0 to 8 to that language's name written in the device language. An
		/// outer branch selects on the code and an inner branch on Application.systemLanguage, and
		/// unmatched device languages get the English name. For example, code 2 on a German device
		/// returns "Spanisch", and code 0 on an Italian device returns "English".
		/// </summary>
		private string GetLanguageName(int code) {

			// Read on every call rather than passed in, so Awake's loop of up to nine calls
			// queries it each time.
			SystemLanguage deviceLanguage = Application.systemLanguage;

			// The inner branches must list the same device languages as Awake; a language added
			// there but not here would show its sentence with English language names.
			if (code == 0) {
				
				if (deviceLanguage == SystemLanguage.Korean) {

					return "영어";

				} else if (deviceLanguage == SystemLanguage.French) {

					return "anglais";

				} else if (deviceLanguage == SystemLanguage.German) {

					return "Englisch";

				} else if (deviceLanguage == SystemLanguage.Japanese) {

					return "英語";

				} else if (deviceLanguage == SystemLanguage.Spanish) {

					return "Inglés";

				} else if (deviceLanguage == SystemLanguage.ChineseSimplified) {

					return "英语";

				} else if (deviceLanguage == SystemLanguage.ChineseTraditional) {

					return "英文";

				} else if (deviceLanguage == SystemLanguage.Indonesian) {

					return "Inggris";

				} else if (deviceLanguage == SystemLanguage.Thai) {

					return "อังกฤษ";

				} else {

					return "English";

				}

			} else if (code == 1) {
				
				if (deviceLanguage == SystemLanguage.Korean) {

					return "따갈로그어";

				} else if (deviceLanguage == SystemLanguage.French) {

					return "filipino";

				} else if (deviceLanguage == SystemLanguage.German) {

					return "Filipino";

				} else if (deviceLanguage == SystemLanguage.Japanese) {

					return "フィリピン語";

				} else if (deviceLanguage == SystemLanguage.Spanish) {

					return "Filipino";

				} else if (deviceLanguage == SystemLanguage.ChineseSimplified) {

					return "菲律宾语";

				} else if (deviceLanguage == SystemLanguage.ChineseTraditional) {

					return "菲律賓文";

				} else if (deviceLanguage == SystemLanguage.Indonesian) {

					return "Filipina";

				} else if (deviceLanguage == SystemLanguage.Thai) {

					return "ฟิลิปปินส์";

				} else {

					return "Filipino";

				}

			} else if (code == 2) {
				
				if (deviceLanguage == SystemLanguage.Korean) {

					return "스페인어";

				} else if (deviceLanguage == SystemLanguage.French) {

					return "espagnol";

				} else if (deviceLanguage == SystemLanguage.German) {

					return "Spanisch";

				} else if (deviceLanguage == SystemLanguage.Japanese) {

					return "スペイン語";

				} else if (deviceLanguage == SystemLanguage.Spanish) {

					return "Español";

				} else if (deviceLanguage == SystemLanguage.ChineseSimplified) {

					return "西班牙语";

				} else if (deviceLanguage == SystemLanguage.ChineseTraditional) {

					return "西班牙文";

				} else if (deviceLanguage == SystemLanguage.Indonesian) {

					return "Spanyol";

				} else if (deviceLanguage == SystemLanguage.Thai) {

					return "สเปน";

				} else {

					return "Spanish";

				}
			} else if (code == 3) {
				
				if (deviceLanguage == SystemLanguage.Korean) {

					return "중국어";

				} else if (deviceLanguage == SystemLanguage.French) {

					return "chinois";

				} else if (deviceLanguage == SystemLanguage.German) {

					return "Chinesisch";

				} else if (deviceLanguage == SystemLanguage.Japanese) {

					return "中国語";

				} else if (deviceLanguage == SystemLanguage.Spanish) {

					return "Chino";

				} else if (deviceLanguage == SystemLanguage.ChineseSimplified) {

					// Both Chinese scripts return the same name for Chinese here, unlike the other
					// codes, where their spellings differ.
					return "中文";

				} else if (deviceLanguage == SystemLanguage.ChineseTraditional) {

					return "中文";

				} else if (deviceLanguage == SystemLanguage.Indonesian) {

					return "Tiongkok";

				} else if (deviceLanguage == SystemLanguage.Thai) {

					return "จีน";

				} else {

					return "Chinese";

				}
			} else if (code == 4) {
				
				if (deviceLanguage == SystemLanguage.Korean) {

					return "말레어";

				} else if (deviceLanguage == SystemLanguage.French) {

					return "malais";

				} else if (deviceLanguage == SystemLanguage.German) {

					return "Malaiisch";

				} else if (deviceLanguage == SystemLanguage.Japanese) {

					return "マレー語";

				} else if (deviceLanguage == SystemLanguage.Spanish) {

					return "Malayo";

				} else if (deviceLanguage == SystemLanguage.ChineseSimplified) {

					return "马来语";

				} else if (deviceLanguage == SystemLanguage.ChineseTraditional) {

					return "馬來西亞文";

				} else if (deviceLanguage == SystemLanguage.Indonesian) {

					return "Malaysia";

				} else if (deviceLanguage == SystemLanguage.Thai) {

					return "มาเลเซีย";

				} else {

					return "Malay";

				}
			} else if (code == 5) {
				
				if (deviceLanguage == SystemLanguage.Korean) {

					return "태국어";

				} else if (deviceLanguage == SystemLanguage.French) {

					return "thaï";

				} else if (deviceLanguage == SystemLanguage.German) {

					return "Thai";

				} else if (deviceLanguage == SystemLanguage.Japanese) {

					return "タイ語";

				} else if (deviceLanguage == SystemLanguage.Spanish) {

					return "Tailandés";

				} else if (deviceLanguage == SystemLanguage.ChineseSimplified) {

					return "泰语";

				} else if (deviceLanguage == SystemLanguage.ChineseTraditional) {

					return "泰文";

				} else if (deviceLanguage == SystemLanguage.Indonesian) {

					return "Thailand";

				} else if (deviceLanguage == SystemLanguage.Thai) {

					return "ไทย";

				} else {

					return "Thai";

				}
			} else if (code == 6) {
				
				if (deviceLanguage == SystemLanguage.Korean) {

					return "불어";

				} else if (deviceLanguage == SystemLanguage.French) {

					return "français";

				} else if (deviceLanguage == SystemLanguage.German) {

					return "Französisch";

				} else if (deviceLanguage == SystemLanguage.Japanese) {

					return "フランス語";

				} else if (deviceLanguage == SystemLanguage.Spanish) {

					return "Francés";

				} else if (deviceLanguage == SystemLanguage.ChineseSimplified) {

					return "法语";

				} else if (deviceLanguage == SystemLanguage.ChineseTraditional) {

					return "法文";

				} else if (deviceLanguage == SystemLanguage.Indonesian) {

					return "Prancis";

				} else if (deviceLanguage == SystemLanguage.Thai) {

					return "ฝรั่งเศส";

				} else {

					return "French";

				}
			} else if (code == 7) {
				
				if (deviceLanguage == SystemLanguage.Korean) {

					return "일어";

				} else if (deviceLanguage == SystemLanguage.French) {

					return "japonais";

				} else if (deviceLanguage == SystemLanguage.German) {

					return "Japanisch";

				} else if (deviceLanguage == SystemLanguage.Japanese) {

					return "日本語";

				} else if (deviceLanguage == SystemLanguage.Spanish) {

					return "Japonés";

				} else if (deviceLanguage == SystemLanguage.ChineseSimplified) {

					return "日语";

				} else if (deviceLanguage == SystemLanguage.ChineseTraditional) {

					return "日文";

				} else if (deviceLanguage == SystemLanguage.Indonesian) {

					return "Jepang";

				} else if (deviceLanguage == SystemLanguage.Thai) {

					return "ญี่ปุ่น";

				} else {

					return "Japanese";

				}
			} else if (code == 8) {
				
				if (deviceLanguage == SystemLanguage.Korean) {

					return "독어";

				} else if (deviceLanguage == SystemLanguage.French) {

					return "allemand";

				} else if (deviceLanguage == SystemLanguage.German) {

					return "Deutsch";

				} else if (deviceLanguage == SystemLanguage.Japanese) {

					return "ドイツ語";

				} else if (deviceLanguage == SystemLanguage.Spanish) {

					return "Alemán";

				} else if (deviceLanguage == SystemLanguage.ChineseSimplified) {

					return "德语";

				} else if (deviceLanguage == SystemLanguage.ChineseTraditional) {

					return "德文";

				} else if (deviceLanguage == SystemLanguage.Indonesian) {

					return "Jerman";

				} else if (deviceLanguage == SystemLanguage.Thai) {

					return "เยอรมัน";

				} else {

					return "German";

				}

			}

			// Any code outside 0 to 8 falls through to here and yields an empty string rather than
			// an error.
			return string.Empty;

		}





	}

}
