/*
 * Pulses the alpha of an exSprite between from and to, using Time.time at five times speed. Reset
 * fetches the sprite from the same object.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class Jet : MonoBehaviour {
    public exSprite exsprite;
    public Color color1;
    public Color color2;

    private float toggle = 0;
    public float from = 0.5f;
    public float to = 1;


    public virtual void Start()
    {
    }

    public virtual void Reset()
    {
        exsprite = GetComponent(typeof(exSprite)) as exSprite;
    }

	// Update is called once per frame
    public virtual void Update()
    {
        toggle = from + Mathf.PingPong(Time.time * 5,to-from)*1; 
        exsprite.color = new Color(exsprite.color.r, exsprite.color.g,exsprite.color.b,toggle);
    }
}
