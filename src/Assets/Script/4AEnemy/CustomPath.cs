/*
 * Moves enemies along scripted routes. CustomPath follows a CollisionLine polyline by distance
 * travelled: InitPath turns the nodes into cumulative XY distances, each Update advances curLength
 * by the enemy's speed, and GetPathPos interpolates the point at that distance. At the end of the
 * path, the enemy is reported through ReportEnemyRun and killed. BombPath and FleetPath ignore the
 * polyline and steer through Entity velocity: they fly left until EnemyManager.CheckDistance
 * fails, then pause and tween with iTween to the player ship's position. All of them rely on Awake
 * having cached the Entity, Enemy, transform and collider.
 */
using System;

[System.Serializable]
public class BombPath : CustomPath
{
    /// <summary>
    /// The stage only moves from Approaching to Assaulting, so the else-if in Update starts the
    /// assault coroutine once.
    /// </summary>
    private String stage = "Approaching";
    private float timeToogle;
    private float BOMB_WAITING_TIME = 3.0f;
    private float BOMB_ASSAULT_DISTANCE = 1050.0f;

    public override void Start()
    {
        // Does not call base.Start, so InitPath never runs. Movement comes only from ent.velocity,
        // and velocityOff is cleared again after Awake set it.
        this.ent.velocity.z = 0;
        this.ent.velocityOff = false;
        this.ent.velocity.x = -this.enemy.GetSpeed();
    }

    public override void Update()
    {
        if (!this.stopMove)
        {
            // While CheckDistance reports true, the bomb flies left at the enemy's speed, cut to
            // 40% while freezing: speed 100 gives an x velocity of -40.
            if (EnemyManager.Instance().CheckDistance(this.myTransform, BOMB_ASSAULT_DISTANCE))
            {
                var _speed = (float)0;
                _speed = this.enemy.GetSpeed();

                if (this.enemy.GetIsFreezing())
                    this.ent.velocity.x = -_speed * 0.4f;
                else
                    this.ent.velocity.x = -_speed;
            }
            else if (stage == "Approaching")
            {
                // Halts in place for the wait inside StartAssault.
                this.ent.velocity.y = 0;
                this.ent.velocity.x = 0;
                this.stage = "Assaulting";
                this.StartCoroutine(this.StartAssault());
            }
        }
        else
        {
            // A stopped bomb is zeroed every frame instead of keeping its last velocity.
            this.ent.velocity.y = 0;
            this.ent.velocity.x = 0;
        }
    }

    private System.Collections.IEnumerator StartAssault()
    {
        // The ship is read before the wait. Unity's overloaded equality makes it compare equal to
        // null if that object is destroyed meanwhile, and in that case the bomb dies instead of
        // tweening.
        var playerShip = PlayerController.Instance().ship;
        yield return new UnityEngine.WaitForSeconds(BOMB_WAITING_TIME);

        if (playerShip != null)
            iTween.MoveTo(this.gameObject, iTween.Hash("easetype", iTween.EaseType.easeInCubic, "position", playerShip.transform.position, "islocal", false, "time", 3.0f));
        else if (this.enemy != null)
            this.enemy.Die();
    }
}

[System.Serializable]
public class CustomPath : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Defaults read by FleetPath; CustomPath itself uses none of them.
    /// </summary>
    protected float FLEET_SPEED = 18.0f;
    protected float ASSAULT_DISTANCE = 400.0f;
    protected float WAITING_TIME = 1.0f;
    public CollisionLine path;
    protected Entity ent;
    protected Enemy enemy;
    protected UnityEngine.BoxCollider col;
    protected UnityEngine.Transform myTransform;
    protected UnityEngine.Vector3 startPos;
    /// <summary>
    /// The negated CollisionLine offset, added to every path point in Update.
    /// </summary>
    private UnityEngine.Vector3 offset;
    public bool loop;
    public int loopFrom;
    public int loopTo;
    /// <summary>
    /// pathDist[i] is the XY distance along the polyline from node 0 to node i, with one entry per
    /// node.
    /// </summary>
    protected System.Collections.Generic.List<double> pathDist;
    public float curLength;
    protected float totalLength;
    /// <summary>
    /// The segment found by the last GetPathPos call, as indices into both pathDist and path.nodes.
    /// </summary>
    protected int startPoint;
    protected int endPoint;
    /// <summary>
    /// stopMove is toggled by StopMove and ResumeMove. endMove is set once curLength reaches
    /// totalLength and is what CheckFinish reports.
    /// </summary>
    protected bool stopMove;
    protected bool endMove;

    /// <summary>
    /// Caches the Entity, Enemy, transform and BoxCollider that Start and Update dereference
    /// without null checks, so they must be on this GameObject.
    /// </summary>
    public virtual void Awake()
    {
        this.ent        = ((Entity)this.GetComponent(typeof(Entity)));
        this.enemy      = ((Enemy)this.GetComponent(typeof(Enemy)));
        this.myTransform= this.ent.transform;
        this.col        = this.GetComponent<UnityEngine.BoxCollider>();
        this.ent.velocityOff = true;
    }

    public virtual void Start()
    {
        this.offset = -this.path.offset;
        UnityEngine.Debug.Log(this.offset);

        // Spawn position relative to EnemyManager's transform, so path points act as offsets from
        // where the enemy started.
        this.startPos = this.myTransform.position-EnemyManager.Instance().transform.position;
        UnityEngine.Debug.Log(this.startPos);

        this.InitPath();
    }

    public virtual void Update()
    {
        // With no nodes the enemy is left where it is.
        if (this.pathDist.Count == 0)
            return;

        // The else below pairs with the inner if. A stopped enemy does nothing; a moving one
        // either advances or, once endMove is set, finishes.
        if (!this.stopMove)
        if (!this.endMove)
        {
            // Advances ten times faster while CheckCenterDistance holds for half the collider
            // width; otherwise it advances by speed × deltaTime.
            if (EnemyManager.Instance().CheckCenterDistance(this.myTransform, (this.col.size.x / 2)))
                this.curLength += (this.enemy.GetSpeed() * TimerController.deltaTime * 10);
            else
                this.curLength += (this.enemy.GetSpeed() * TimerController.deltaTime);

            var pos = UnityEngine.Vector3.zero;
            var target = UnityEngine.Vector3.zero;

            if (this.curLength < this.totalLength)
            {
                pos = this.GetPathPos(this.curLength, this.totalLength);
                target = (pos + this.offset + this.startPos);
                // Only x and y of the local position are replaced; z keeps its current value.
                var _x = target.x; var pos_ = this.ent.myTransform.localPosition; float _x_1; pos_.x = _x_1 = _x; UnityEngine.Vector3 localPosition; this.ent.myTransform.localPosition = localPosition = pos_;
                var _y = target.y; var pos__ = this.ent.myTransform.localPosition; float _y_1; pos__.y = _y_1 = _y; UnityEngine.Vector3 pos_1; this.ent.myTransform.localPosition = pos_1 = pos__;

                // Stores the step from the current point to the point one frame ahead as
                // ent.velocity, which UpdateRotation reads for direction.
                this.ent.velocity = (this.GetPathPos((this.curLength + (this.enemy.GetSpeed() * TimerController.deltaTime)), this.totalLength) - pos);
            }
            else
                this.endMove = true;
        }
        else
        {
            // Reaching the end reports ReportEnemyRun, resets ScoreManager's chain and kills the
            // enemy.
            UnityEngine.Debug.Log("finish path");

            MissionManager.Instance().ReportEnemyRun();
            ScoreManager.Instance().ResetChain();

            this.enemy.Die();
        }
    }

    /// <summary>
    /// Nodes (0,0), (30,40) and (30,100) give pathDist [0, 50, 110] and totalLength 110. z is
    /// zeroed on local copies, so distances ignore depth and the stored nodes stay unchanged. A
    /// one-node path has totalLength 0, so the first Update ends it.
    /// </summary>
    public virtual void InitPath()
    {
        this.pathDist = new System.Collections.Generic.List<double>();

        for (var i = 0; i < this.path.nodes.Count; i++)
        {
            var node = this.path.nodes[i];
            node.z = 0;

            if (i == 0)
                this.pathDist.Add(0);
            else
            {
                var prevNode = this.path.nodes[i - 1];
                prevNode.z = 0;
                var i_tmp = node - prevNode;

                this.pathDist.Add(this.pathDist[i - 1] + i_tmp.magnitude);
            }

            if (i == (this.path.nodes.Count - 1))
                this.totalLength = (float)this.pathDist[i];
        }

        this.curLength = 0;
    }

    public virtual void SetNextPath(string _path)
    {
        this.StartCoroutine(this.DoSetNextPath(_path));
    }

    /// <summary>
    /// Polls CheckFinish once per frame. It then adds the component named by _path, sets this
    /// object's z to a random value based on the enemy's z, and destroys only this path component.
    /// </summary>
    public virtual System.Collections.IEnumerator DoSetNextPath(string _path)
    {
        while (!this.CheckFinish())
        {
            UnityEngine.Debug.Log("CheckFinish");
            yield return null;
        }

        this.gameObject.AddComponent(_path);

        var _z = this.enemy.transform.position.z - 1 - UnityEngine.Random.Range(0f, -1f);
        var pos = this.transform.position;
        pos.z = _z;
        this.transform.position = pos;

        UnityEngine.Object.Destroy(this);
    }

    public virtual void StopMove()
    {
        this.stopMove = true;
    }

    public virtual void ResumeMove()
    {
        this.stopMove = false;
    }

    public virtual bool CheckFinish()
    {
        return this.endMove;
    }

    /// <summary>
    /// Searches linearly for the first node whose cumulative distance exceeds _curLength and
    /// interpolates the segment before it. With pathDist [0, 50, 110] and _curLength 80, that is
    /// nodes 1–2 at t = 0.5, giving (30, 70). If no entry exceeds it, endPoint falls back to 1 and
    /// startPoint keeps its previous value; InverseLerp clamps t to 0–1.
    /// </summary>
    public virtual UnityEngine.Vector3 GetPathPos(float _curLength, float _totalLength)
    {
        this.endPoint = 1;

        for (var i = 1; i < this.pathDist.Count; i++)
        {
            if (_curLength < this.pathDist[i])
            {
                this.endPoint = i;
                this.startPoint = (this.endPoint - 1);
                break;
            }
        }

        var val1 = UnityEngine.Mathf.InverseLerp((float)this.pathDist[this.startPoint], (float)this.pathDist[this.endPoint], _curLength);
        var val2 = UnityEngine.Vector3.Lerp(this.path.nodes[this.startPoint], this.path.nodes[this.endPoint], val1);
        return val2;
    }

    /// <summary>
    /// Sets the z rotation from the angle between velocity and Vector3.left, which lies between 0
    /// and 180 degrees and is negated when moving right. Velocity (-1,-1,0) gives 45; (1,0,0) gives
    /// -180.
    /// </summary>
    public virtual void UpdateRotation()
    {
        if (this.ent.velocity.x > 0)
        {
            var _z_0 = -UnityEngine.Vector3.Angle(this.ent.velocity, UnityEngine.Vector3.left); var _myTransform_eulerAngles = this.myTransform.eulerAngles; float _z_0_1; _myTransform_eulerAngles.z = _z_0_1 = _z_0; UnityEngine.Vector3 _myTransform;
            this.myTransform.eulerAngles = _myTransform = _myTransform_eulerAngles;
        }
        else
        {
            var _z_1 = UnityEngine.Vector3.Angle(this.ent.velocity, UnityEngine.Vector3.left); var _myTransform_eulerAngles_1 = this.myTransform.eulerAngles; float _z_1_1; _myTransform_eulerAngles_1.z = _z_1_1 = _z_1; UnityEngine.Vector3 _myTransform_1;
            this.myTransform.eulerAngles = _myTransform_1 = _myTransform_eulerAngles_1;
        }
    }
}

[System.Serializable]
public class FleetPath : CustomPath
{
    /// <summary>
    /// The start speed of 162 eases down to FLEET_SPEED 18 over SPEEDUP_TIME seconds.
    /// </summary>
    private float SPEEDUP_TIME = 5.0f;
    private float X_STARTSPEED = 162;
    private String stage = "Approaching";
    private float timeToggle;

    /// <summary>
    /// Like BombPath, skips base.Start and steers only through ent.velocity.
    /// </summary>
    public override void Start()
    {
        this.ent.velocity.z = 0;
        this.ent.velocityOff = false;
        this.ent.velocity.x = -this.X_STARTSPEED;
        this.stage = "Approaching";
    }

    public override void Update()
    {
        var _speed = (float)0;

        if (!this.stopMove)
        {
            // The first else pairs with the distance check and the second with the stage check.
            // Approaching enemies fly while CheckDistance holds, and otherwise stop and start the
            // assault. The Assaulting stage matches no branch, so velocity stays zero until
            // AfterAssault.
            if (this.stage == "Approaching")
            if (EnemyManager.Instance().CheckDistance(this.myTransform, this.ASSAULT_DISTANCE))
            {
                // Vertical bob of up to 20% of the enemy's speed, following the sine of game time.
                this.ent.velocity.y = (((0.2f * UnityEngine.Mathf.Sin(UnityEngine.Time.time)) * this.enemy.GetSpeed()));

                if (this.timeToggle > this.SPEEDUP_TIME)
                    _speed = this.FLEET_SPEED;
                else
                {
                    this.timeToggle += TimerController.deltaTime;
                    // Lerps from 162 to 18 by the elapsed fraction: after 2.5 of the 5 seconds the
                    // speed is 90.
                    _speed = UnityEngine.Mathf.Lerp(this.X_STARTSPEED, this.FLEET_SPEED, (this.timeToggle / this.SPEEDUP_TIME));
                }

                if (this.enemy.GetIsFreezing())
                    this.ent.velocity.x = -_speed * 0.4f;
                else
                    this.ent.velocity.x = -_speed;
            }
            else
            {
                this.ent.velocity.y = 0;
                this.ent.velocity.x = 0;
                this.stage = "Assaulting";
                this.StartCoroutine(this.StartAssault());
            }
            else if (this.stage == "MovingOn")
            {
                _speed = this.FLEET_SPEED;
                this.ent.velocity.y = (((0.2f * UnityEngine.Mathf.Sin(UnityEngine.Time.time)) * this.enemy.GetSpeed()));

                if (this.enemy.GetIsFreezing())
                    this.ent.velocity.x = -_speed * 0.4f;
                else
                    this.ent.velocity.x = -_speed;
            }
        }
        else
        {
            this.ent.velocity.y = 0;
            this.ent.velocity.x = 0;
        }
    }

    private void Move()
    {
    }

    private System.Collections.IEnumerator StartAssault()
    {
        // Waits WAITING_TIME before reading the ship. If the player is alive, it tweens to the
        // ship's current position over 2 seconds and iTween then calls AfterAssault on this
        // GameObject; if not, AfterAssault runs at once.
        yield return new UnityEngine.WaitForSeconds(this.WAITING_TIME);
        var playerShip = PlayerController.Instance().ship;

        if (PlayerController.Instance().ent.alive)
            iTween.MoveTo(this.gameObject, iTween.Hash("easetype", iTween.EaseType.easeInCubic, "position", playerShip.transform.position, "islocal", false, "time", 2.0f, "oncomplete", "AfterAssault", "oncompletetarget", this.gameObject));
        else
            this.AfterAssault();
    }

    private void AfterAssault()
    {
        // Update's MovingOn branch then resumes leftward flight at FLEET_SPEED with the bob.
        this.stage = "MovingOn";
    }
}
