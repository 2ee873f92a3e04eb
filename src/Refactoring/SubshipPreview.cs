// Game class missing from the files (SubshipPreview): marks a sub-ship's picture on a ShipInfo card (ShipInfo shows or hides its object).
[System.Serializable]
public class SubshipPreview : UnityEngine.MonoBehaviour {
}
