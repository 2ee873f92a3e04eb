// The tutorial parts the title screen checks; each value indexes Database.tutorials (1 = not yet done).
public class Tutorial
{
	public enum Part
	{
		TitleMenu = (int)TutorialStage.Gameplay,
	}
}
