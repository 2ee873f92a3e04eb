using UnityEngine;

[System.Serializable]
public class UIButtonNum : MonoBehaviour
{
    /// <summary>
    /// 按钮上的数字 
    /// </summary>
	public exSpriteFont numText;
    /// <summary>
    /// 按钮背景 
    /// </summary>
	public exSpriteBorder numBG;
	// Use this for initialization
    public virtual void Start()
    {
	
    }
	
	// Update is called once per frame
    /// <summary>
    /// Update this instance.
    /// </summary>
    public virtual void Update()
    {
	
    }
	
    /// <summary>
    /// Zero or a negative number hides the whole badge. A positive number shows it with a 128-wide
    /// background.
    /// </summary>
    public virtual void ShowWithNum(int _num) 
    {
        if (_num <= 0)
        {
            gameObject.SetActive(false);
		}
        else
        {
            if (numBG != null)
                numBG.width = 128;

            gameObject.SetActive(true);
            numText.text = _num.ToString();
        }
    }
	
	/// <summary>
	/// Always shows the badge, with a wider 200 background for text.
	/// </summary>
	public virtual void ShowWithText(string _text)
	{
        gameObject.SetActive(true);	

        if (numBG != null)
            numBG.width = (200);

        numText.text = _text;
	}
}
