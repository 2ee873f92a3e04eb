/*
 * A mud blob that covers an equip slot. Each tap on its button plays a burst and an animation and
 * costs one life. When it is cleared or killed, it marks the slot alive again and destroys itself.
 */
using System;
using UnityEngine;
[System.Serializable]
public class EnemyMud : MonoBehaviour
{
    public int life;

    public CustomButton btn;

    public EquipSlot equipSlot;

    public GameObject boom;


    public EnemyMud()
    {
        this.life = 10;
    }

    public void Start()
    {
        this.btn.tapFunc = new CallableAction(this.Hurt);
    }

    public void Hurt()
    {
        UnityEngine.Object.Instantiate(this.boom, base.transform.position + new Vector3(0, 5, -0.01f), Quaternion.identity);
        this.life--;
        base.animation.Stop();
        base.animation.Play();
        // With the constructor's life of 10 it must drop below zero, so the eleventh tap clears
        // it.
        if (this.life < 0)
        {
            this.equipSlot.alive = true;
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    public void Die()
    {
        this.equipSlot.alive = true;
        UnityEngine.Object.Destroy(base.gameObject);
    }
}
