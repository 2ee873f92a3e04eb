/*
 * Drives the slot-machine cat that CatSlotMenu activates when the language is Chinese. SlotCat
 * sets stage 1, brings the parent forward to z -100 over a fade and shows a tip. A tap on slotBtn
 * then plays the angry-cat sound and animations once and moves to stage 2. NormalFace passes slot
 * type 0 to catSlotMenu.GetCat and plays a shake animation for types 1 and 2. GetCat and Drop put
 * the parent back at z 0, and Drop also resets stage and hides the fade.
 */
using System;

[Serializable]
public class CatSlotMachineChina : UnityEngine.MonoBehaviour
{
    private int stage;

    public int slotType;

    private BGFade bgFade;

    private AudioManager am;

    public CustomButton slotBtn;

    public exSpriteAnimation catHead;

    public UnityEngine.Animator catAnimator;

    public ExplosionGenerator generator;

    public exSpriteFont tTip;

    public virtual void Awake()
    {
        am = AudioManager.Instance();
    }

    public virtual void Start()
    {
        slotBtn.tapFunc = new CallableAction(Slot);
        generator.gameObject.SetActive(false);
    }

    public virtual void Slot()
    {
        // Acts only in stage 1, so repeated taps don't replay the sound or animation; the tip is
        // hidden on every tap.
        if (stage == 1)
        {
            am.PlaySound(am.switchClip);
            am.PlayVoice(am.catAngry[UnityEngine.Random.Range(0, am.catAngry.Length)]);
            catHead.Play("CatSlotMachineChina");
            catAnimator.Play("CatSlotMachineChina");
            stage = 2;
        }

        tTip.gameObject.SetActive(false);
    }

    public virtual void Explosion()
    {
        generator.gameObject.SetActive(true);
        generator.Reset();
    }

    public virtual void NormalFace()
    {
        if (slotType == 0) GetCat();
        else if (slotType == 1 || slotType == 2)
        {
            catAnimator.Play("CatSlotMachineChinaShake");
        }
    }

    public virtual void SlotCat(int _type)
    {
        stage = 1;
        slotType = _type;
        float z;
        UnityEngine.Vector3 v = transform.parent.localPosition;
        z = v.z = -100f;
        transform.parent.localPosition = v;
        // The fade is placed 5 units beyond the machine in z and kept so Drop can hide it.
        bgFade = CameraController.Instance().ShowFade(transform.position.z + 5);
        tTip.gameObject.SetActive(true);
        tTip.text = Language.Get("SlotCatTip2", "Tip");
    }

    public virtual void GetCat()
    {
        MenuSystem.Instance().catSlotMenu.GetCat();
        float z;
        UnityEngine.Vector3 v = transform.parent.localPosition;
        z = v.z = 0f;
        transform.parent.localPosition = v;
    }

    public virtual void Drop()
    {
        stage = 0;
        float z;
        UnityEngine.Vector3 v = transform.parent.localPosition;
        z = v.z = 0f;
        transform.parent.localPosition = v;
        if (bgFade != null) bgFade.Hide();
    }

    public virtual void Update()
    {
    }
}
