// Game class missing from the files (Hover): bobs its object (MapSelect's level arrow) up and down around initPos.
using UnityEngine;

[System.Serializable]
public class Hover : MonoBehaviour {
    public Vector3 initPos;
    public float height = 10;
    public float speed = 4;
    private float timer;

    public virtual void Awake () {
        initPos = transform.position;
    }

    public virtual void Update () {
        timer += Time.deltaTime;
        transform.position = initPos + new Vector3(0, Mathf.Sin(timer * speed) * height, 0);
    }
}
