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
		zhsBtn.releaseFunc	= SwitchChinese;
		enBtn.releaseFunc = SwitchEnglish; 
		esBtn.releaseFunc = SwitchSpanish;
		deBtn.releaseFunc = SwitchGermany;
		frBtn.releaseFunc = SwitchFranch;
		koBtn.releaseFunc = SwitchKorean;
		ptBtn.releaseFunc = SwitchPortugues;
		tcBtn.releaseFunc = SwitchTChinese;
		ruBtn.releaseFunc = SwitchRussian;
		jaBtn.releaseFunc = SwitchJapanese;
	}

	public virtual void SwitchJapanese()
	{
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
	
	public override void ShowMenu()
	{
		base.ShowMenu();
	}
}
