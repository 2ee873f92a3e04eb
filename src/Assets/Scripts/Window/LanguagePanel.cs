/*
 * Lets the player pick one of ten interface languages from a panel of buttons. Start binds each
 * button's release callback to a matching Switch method. Every Switch method hides the panel
 * first, then switches Language to its code, and finally asks the option panel to refresh its
 * language label.
 */
using UnityEngine;

[System.Serializable]
public class LanguagePanel : BasePanel {
	public CustomButton zhsBtn; //简
	public CustomButton tcBtn;	//繁	
	public CustomButton enBtn;
	public CustomButton esBtn;  //spain
	public CustomButton deBtn;  //germany
	public CustomButton frBtn;  //france
	public CustomButton koBtn;  //韩
	public CustomButton ptBtn; //pt
	public OptionPanel optionPanel;
	public CustomButton ruBtn;
	public CustomButton jaBtn;

	public override void Start()
	{
		base.Start();
		// Each line binds one button to one Switch method. A new language needs a button field, a
		// Switch method and a binding here, or its button gets no handler from this panel.
		zhsBtn.releaseFunc	= new CallableAction(SwitchChinese);
		enBtn.releaseFunc = new CallableAction(SwitchEnglish); 
		esBtn.releaseFunc = new CallableAction(SwitchSpanish);
		deBtn.releaseFunc = new CallableAction(SwitchGermany);
		frBtn.releaseFunc = new CallableAction(SwitchFranch);
		koBtn.releaseFunc = new CallableAction(SwitchKorean);
		ptBtn.releaseFunc = new CallableAction(SwitchPortugues);
		tcBtn.releaseFunc = new CallableAction(SwitchTChinese);
		ruBtn.releaseFunc = new CallableAction(SwitchRussian);
		jaBtn.releaseFunc = new CallableAction(SwitchJapanese);
	}

	public virtual void SwitchJapanese()
	{
		// UpdateLanguageText runs after SwitchLanguage so that the option panel reads the newly
		// set language.
		HideMenu();
		Language.SwitchLanguage(LanguageCode.JA);
		optionPanel.UpdateLanguageText();
	}
	
	public virtual void SwitchRussian()
	{
		HideMenu();
		Language.SwitchLanguage(LanguageCode.RU);
		optionPanel.UpdateLanguageText();
	}
	
	public virtual void SwitchTChinese(){
		HideMenu();
		// Traditional Chinese uses ZH_TW, while SwitchChinese uses ZH.
		Language.SwitchLanguage(LanguageCode.ZH_TW);
		optionPanel.UpdateLanguageText();
	}
		
	public virtual void SwitchPortugues()
	{
		HideMenu();
		Language.SwitchLanguage(LanguageCode.PT);
		optionPanel.UpdateLanguageText();
	}
	
	public virtual void SwitchEnglish(){
		HideMenu();
		Language.SwitchLanguage(LanguageCode.EN);
		optionPanel.UpdateLanguageText();
	} 

	public virtual void SwitchChinese(){
		HideMenu();
		Language.SwitchLanguage(LanguageCode.ZH);
		optionPanel.UpdateLanguageText();
	} 
	
	public virtual void SwitchSpanish(){
		HideMenu();
		Language.SwitchLanguage(LanguageCode.ES);
		optionPanel.UpdateLanguageText();
	}
	
	public virtual void SwitchGermany(){
		HideMenu();
		Language.SwitchLanguage(LanguageCode.DE);
		optionPanel.UpdateLanguageText();
	}
	
	public virtual void SwitchFranch(){
		HideMenu();
		Language.SwitchLanguage(LanguageCode.FR);
		optionPanel.UpdateLanguageText();
	}
	
	public virtual void SwitchKorean(){
		HideMenu();
		Language.SwitchLanguage(LanguageCode.KO);
		optionPanel.UpdateLanguageText();
	}
	
	/// <summary>
	/// Only forwards to BasePanel.ShowMenu.
	/// </summary>
	public override void ShowMenu()
	{
		base.ShowMenu();
	}
}
