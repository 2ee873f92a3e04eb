/*
 * Timed pickup button. Each time it is enabled its counter restarts, and after ACTIVE_TIME (10)
 * units of TimerController.deltaTime it deactivates itself. Releasing its button also deactivates
 * it.
 */
using System;
using UnityEngine;

[Serializable]
public class RepairBag : MonoBehaviour
{
    public CustomButton btn;

    private float activeToogle;

    private float ACTIVE_TIME = 10;

    public virtual void Start()
    {
        btn.releaseFunc = new CallableAction(InitRepairSubship);
    }

    public virtual void OnEnable()
    {
        activeToogle = 0;
    }

    public virtual void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            if (activeToogle < ACTIVE_TIME)
            {
                activeToogle += TimerController.deltaTime;
            }
            else gameObject.SetActive(false);
        }
        else
        {
            activeToogle = 0;
        }
    }

    public virtual void InitRepairSubship()
    {
        Database data = Database.Instance();
        PlayerController player = PlayerController.Instance();
        // Deactivating the bag on release hides it at once and also stops the expiry countdown.
        gameObject.SetActive(false);
    }
}
