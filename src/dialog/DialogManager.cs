/*
 * Provides a lazily found singleton for the scene's dialog manager. RandomResultTip picks a random
 * tip and shows the character and box. It then types the localized tip text with a localized
 * button label wired to the tip's object and method.
 */
using UnityEngine;

[System.Serializable]
public class DialogManager : MonoBehaviour
{
    public DialogBox db;
    public CharacterTalk character;

    [System.NonSerialized]
    private static DialogManager instance;

    public DialogInfo[] resultTips;

    public static DialogManager Instance()
    {
        if (instance == null)
            instance = FindObjectOfType(typeof(DialogManager)) as DialogManager;

        return instance;
    }


    public virtual void RandomResultTip()
    {
        // The integer Random.Range excludes its maximum, so the index always falls within
        // resultTips.
        int index = Random.Range(0, resultTips.Length);
        character.ShowCharacter();


        db.ShowDialog();
        StartCoroutine(db.SetDialog(Language.Get((resultTips[index].dialogInfo), "CatTalk")
            , Language.Get("HAVE A TRY", "CatTalk")
            , resultTips[index].funcObj
            , resultTips[index].funcName));

    }

    public virtual void Start()
    {
    }
}
