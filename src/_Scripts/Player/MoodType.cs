// Game enum missing from the files (MoodType): a cat's mood as stored in Weapon.mood (CatController.Init: 0 normal, 1 angry, 2 happy).
public enum MoodType
{
		Normal = 0,
		Bad = 1,
		Good = 2,
}
