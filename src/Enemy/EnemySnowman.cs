/*
 * A snowman enemy that waits, grows, then charges at a random equip slot and buries it in mud.
 * Update steps through stage 0 (count to chargeInterval), stage 1 (grown sprite, raised health
 * bar, trigger collider, count to readyInterval) and stage 2 (accelerating flight), then runs
 * base.Update. SetTarget picks the slot and parents an aim marker to it. OnTriggerEnter reacts
 * when that slot is reached, and Die removes the marker.
 */
using System;
using UnityEngine;
[System.Serializable]
public class EnemySnowman : Enemy
{
    /// <summary>
    /// Private and set to 4 in the constructor, so stage 0 ends on the first Update unless
    /// chargeInterval is above 4, and then lasts chargeInterval minus 4 seconds.
    /// </summary>
    private float chargeToggle;

    public float chargeInterval;

    private float realdyToggle;

    public float readyInterval;
    private float stage;
    private float speedToggle;
    public exSprite man1;
    public exSpriteAnimation man2;
    public Transform target;
    public GameObject mudPrefab;
    public ParticleEmitter smallJet;
    public ParticleEmitter jet;
    /// <summary>
    /// Charge direction; it keeps its last value if the target goes away mid-flight.
    /// </summary>
    private Vector3 dir;

    public GameObject aim;

    public EnemySnowman()
    {
        this.chargeToggle = 4f;
        this.readyInterval = 1f;
    }

	public override void LevelUp(float _level)
    {
        base.LevelUp(_level);
        ConfigHelper instance = ConfigHelper.Instance();
        EnemyConfigData enemyConfigData = null;
        for (int i = 0; i < instance.enemyConfig.config.Length; i++)
        {
            if (this.type == instance.enemyConfig.config[i].type)
            {
                enemyConfigData = instance.enemyConfig.config[i];
                break;
            }
        }
        if (enemyConfigData == null)
        {
            return;
        }
        float baseHP = enemyConfigData.baseHP;
        float baseHitHurt = enemyConfigData.baseHitHurt;
        float baseSpeed = enemyConfigData.baseSpeed;
        float baseDamage = enemyConfigData.baseDamage;
        float growHP = enemyConfigData.growHP;
        float growHitHurt = enemyConfigData.growHitHurt;
        float growSpeed = enemyConfigData.growSpeed;
        float growSpeed1 = enemyConfigData.growSpeed;
        this.coins = enemyConfigData.coins;
        this.score = enemyConfigData.score;
        this.maxHP = baseHP * (1 + growHP * _level);
        this.originSpeed = baseSpeed * (1 + growSpeed * _level);
    }

    public override void Start()
    {
        this.man1.gameObject.SetActive(true);
        this.man2.gameObject.SetActive(false);
        base.Start();
        this.smallJet.emit = true;
        this.jet.emit = false;
        this.aim.SetActive(false);
    }

    public override void Update()
    {
        // Stops following the path once CheckDistance with 850 returns false; arrived makes this
        // run only once.
        if (!EnemyManager.Instance().CheckDistance(this.ent.myTransform, 850f) && !this.arrived)
        {
            this.StopPath();
            this.arrived = true;
        }
        if (this.stage == 0)
        {
            if (this.chargeToggle < this.chargeInterval)
            {
                this.chargeToggle = this.chargeToggle + TimerController.deltaTime;
            }
            else
            {
                this.stage = 1;
                this.man1.gameObject.SetActive(false);
                this.man2.gameObject.SetActive(true);
                this.man2.gameObject.animation.Play("EnemySnowman_Grow");
                int barY = 100;
                Vector3 barPos = this.bar.transform.parent.localPosition;
                barPos.y = barY;
                this.bar.transform.parent.localPosition = barPos;
                // A trigger collider makes no physical contact but still fires OnTriggerEnter when
                // it reaches the slot.
                this.collider.isTrigger = true;
            }
        }
        else if (this.stage == 1)
        {
            if (this.realdyToggle < this.readyInterval)
            {
                this.realdyToggle = this.realdyToggle + TimerController.deltaTime;
            }
            else
            {
                this.smallJet.emit = false;
                this.jet.emit = true;
                this.stage = 2;
                this.man2.SetFrame("SnowMan", 1);
                this.SetTarget();
                if (this.target != null)
                {
                    CustomPath component = (CustomPath)base.GetComponent(typeof(CustomPath));
                    component.enabled = false;
                    this.ent.velocityOff = false;
                    this.dir = new Vector3(-1, 0, 0);
                }
            }
        }
        else if (this.stage == 2)
        {
            // Speed ramps with time in stage 2: after 0.5 seconds it is 1000 * 0.5 = 500 units
            // toward the target, re-aimed each frame.
            this.speedToggle = this.speedToggle + TimerController.deltaTime;
            if (this.target != null)
            {
                this.dir = this.target.position - this.ent.myTransform.position;
                this.ent.velocity = this.dir.normalized * 1000f * this.speedToggle;
            }
            else
            {
                this.ent.velocity = this.dir.normalized * 1000f * this.speedToggle;
            }
        }
        base.Update();
    }


	public virtual void SetTarget()
    {
        InputManager instance = InputManager.Instance();
        // The integer Range excludes its top, so any slot index can come up; an empty slot entry
        // leaves target null and shows no aim.
        int slotIndex = UnityEngine.Random.Range(0, (int)instance.equipSlots.Length);
        if (instance.equipSlots[slotIndex] == null)
        {
            return;
        }
        this.target = instance.equipSlots[slotIndex].transform;
        this.aim.SetActive(true);
        this.aim.transform.parent = this.target;
        // The marker sits under the slot, 100 units in front, and grows to full scale over 0.5
        // seconds.
        this.aim.transform.localPosition = new Vector3(0, 0, -100);
        iTween.ScaleTo(this.aim, iTween.Hash(new object[] { "x", 1, "y", 1, "islocal", true, "time", 0.5f }));
        AudioManager audioManager = AudioManager.Instance();
        audioManager.PlaySFX(audioManager.lockonClip);
    }

    public override void Die()
    {
        // The aim hangs under the slot, not the snowman, so it must be destroyed here or it would
        // stay on the slot.
        UnityEngine.Object.Destroy(this.aim);
        base.Die();
    }

    public override void OnTriggerEnter(Collider _collider)
    {
        base.OnTriggerEnter(_collider);
        if (_collider.CompareTag("DragItem"))
        {
            EquipSlot component = (EquipSlot)_collider.GetComponent(typeof(EquipSlot));
            if (component != null)
            {
                // Only the targeted slot counts; other slots it passes through are ignored.
                if (this.target == null)
                {
                    return;
                }
                if (this.target.gameObject == component.gameObject)
                {
                    // A live slot loses its cat and gets mud linked back to it, so clearing the
                    // mud revives the slot. A slot that is already down makes the snowman explode
                    // instead. Either way the snowman dies.
                    if (component.alive)
                    {
                        if (component.cat != null)
                        {
                            component.cat.Die();
                        }
                        component.alive = false;
                        GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.mudPrefab, component.transform.position, Quaternion.identity);
                        gameObject.transform.parent = component.transform;
                        // Position is a struct, so each change is copied, edited and assigned
                        // back; the mud sits at z -0.1, in front of the slot, and 30 units lower.
                        Vector3 mudPos = gameObject.transform.localPosition;
                        mudPos.z = -0.1f;
                        gameObject.transform.localPosition = mudPos;
                        mudPos = gameObject.transform.localPosition;
                        mudPos.y = -30;
                        gameObject.transform.localPosition = mudPos;
                        EnemyMud enemyMud = (EnemyMud)gameObject.GetComponent(typeof(EnemyMud));
                        enemyMud.equipSlot = component;
                    }
                    else
                    {
                        this.Explode();
                    }
                    this.Die();
                }
            }
        }
    }
}
