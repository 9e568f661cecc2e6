/*
 * Plays a scripted conversation: OnShow takes a "|"-separated string of CharactersDialogTable ids
 * and an optional callback, builds the list of lines and shows the first. For each line,
 * showDialog sets the portrait slots through DialogItem.setInfo and ShowText types the text.
 * ContinueClick either finishes the typing or moves to the next line. After the last line, close
 * plays the exit animation, destroys the window and runs the callback.
 */
using UnityEngine;
using System.Collections;
using ClientCore;
using UnityEngine.UI;
using System.Collections.Generic;

public class WDialogBox : BaseWindow {
	public Image PicLeft;
	public Image PicRight;
	public Text NameLeft;
	public Text NameRight; 	
	public Text DialogContent;
	public DialogItem[] items;
	
	/// <summary>
	/// Holds the table's own row objects, so changes made to m_Content are also made in
	/// CharactersDialogTable.
	/// </summary>
	List<ClientCore.TableCharactersDialog> dialogContent = new List<ClientCore.TableCharactersDialog> ();
	
	[System.Serializable]
	public class DialogItem
	{
		public Image Icon;
		public Text Name;
		
		/// <summary>
		/// A type or expression of 0 hides the slot. Type 1 shows the player's name, and any other
		/// type shows the name from Characters. The slot whose type matches mSide is the speaker:
		/// it is drawn white, scaled to 1.1 and brought to the front, while the others are grey at
		/// scale 1.
		/// </summary>
		public void setInfo(int mType,int mTypeExpress, int mSide){
			if(mType == 0 || mTypeExpress ==0 ){
				Icon.gameObject.SetActive(false);
				return ;
			}else{
				Icon.gameObject.SetActive(true);
			}
			if(mType == 1){
				Name.text = PlayerData.instance.playerName;
			}else{
				Name.text = TSingleton<TableDB>.Singleton.Characters[mType].m_CharacterName;
			}
			Icon.sprite = TSingleton<RTexture>.Singleton.LoadCharacterSprite (TSingleton<TableDB>.Singleton.CharactersInfoTable[mTypeExpress].m_ResourceName);
			
			if(mType == mSide){
				Icon.color = Color.white;
				LeanTween.scale (Icon.gameObject, new Vector3(1.1f,1.1f,1.1f), 0.3f);
				Icon.transform.SetAsLastSibling ();
			}else{
				Icon.color = Color.gray;
				LeanTween.scale (Icon.gameObject, new Vector3(1f,1f,1f), 0.3f);
			}
		}
	}
	
	int playIndex;
	
	System.Action _onPlayEnd;
	
	protected override void OnShow (params object[] param)
	{
		playIndex = 0;
		
		// The second parameter, when present, must be a System.Action; it runs when the dialog
		// closes.
		if (param.Length >= 2) {
			_onPlayEnd = (System.Action)param [1];
		}
		// Example: "12|13|12" parses to 12, 13, 12. The second 12 is skipped by the Contains
		// check, which leaves two lines. int.Parse throws on any part that is not a number.
		string[] dialogIds = param[0].ToString().Split("|".ToCharArray());
		int[] dialogIdInts = new int[dialogIds.Length];
		
		for(int i = 0;i<dialogIds.Length;i++){
			dialogIdInts[i] = int.Parse(dialogIds[i]);
		}
		
		dialogContent = new List<ClientCore.TableCharactersDialog>();
		for(int i = 0;i<dialogIdInts.Length;i++){
			if(!dialogContent.Contains(TSingleton<TableDB>.Singleton.CharactersDialogTable[dialogIdInts[i]])){
				dialogContent.Add(TSingleton<TableDB>.Singleton.CharactersDialogTable[dialogIdInts[i]]);
				// "Maria" in the text is replaced with the player's name.
				dialogContent[dialogContent.Count - 1].m_Content = dialogContent[dialogContent.Count - 1].m_Content.Replace("Maria", PlayerData.instance.playerName);
			}
		}
    	showDialog ();
	}

	public void ContinueClick ()
	{
		// typedText equal to the full line means typing has finished; if it has not, the tap stops the
		// coroutine and shows the whole line at once.
		if (playIndex == dialogContent.Count) {
			if(typedText == dialogContent[playIndex-1].m_Content){
				close();
			}else{
				StopAllCoroutines();
				typedText = dialogContent[playIndex].m_Content;
				DialogContent.text = typedText;
			}
		} else {
			if(typedText == dialogContent[playIndex].m_Content){
				playIndex++;
				showDialog ();
			}else{
				StopAllCoroutines();
				typedText = dialogContent[playIndex].m_Content;
				DialogContent.text = typedText;
			}
		}
	}

	string typedText = string.Empty;
	void showDialog ()
	{
		if (playIndex < dialogContent.Count) {
			// The number of entries in m_Type sets how many slots are filled, so items needs at
			// least that many entries.
			for(int i = 0;i<dialogContent[playIndex].m_Type.Length;i++){
				items[i].setInfo(dialogContent[playIndex].m_Type[i], dialogContent[playIndex].m_TypeExpress[i], dialogContent[playIndex].m_Side);
			}
			StartCoroutine(ShowText(dialogContent[playIndex].m_Content));
		} else if(playIndex == dialogContent.Count){
			close();
		}
	}

	IEnumerator ShowText(string str){
		typedText = string.Empty;
		for(int i= 0;i<str.Length;i++){
			// WaitForSeconds resumes at most once per frame, so in practice about one character
			// appears per frame.
			yield return new WaitForSeconds(0.005f);
			typedText = typedText + str[i];
			DialogContent.text = typedText;
		}
		StopAllCoroutines();
	}

	void close(){
		GetComponent<Animator>().SetInteger("state",1);
		OnDestroy();
		// The callback runs after OnDestroy, once the window has started closing.
		if(_onPlayEnd != null){
			_onPlayEnd();
		}
	}
	
	void skipAll(){
		close();
	}
}
