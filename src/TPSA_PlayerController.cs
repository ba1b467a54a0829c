/*
 * Drives a third-person player character. Each frame it reads axis and key input through
 * ControlFreak2.CF2Input, smooths that input into speeds, and copies the resulting status flags
 * into Animator parameters. Actions such as cover, roll, slide, step-over, pickup, heal and reload
 * begin by setting a flag or an Animator bool. The matching Wait method then finishes each one by
 * polling the tag hash and normalized time of the current state on Animator layer 0 or 2. Update
 * handles input and these polls, FixedUpdate adds Rigidbody forces for gravity and falling,
 * LateUpdate turns the body toward the camera, and OnAnimatorIK places the look target and the
 * hands. Private flags such as isPassingOver, wasFalling and processCharRotation are shared by
 * these methods and block each other through canInteract, and a held grenade gets a computed
 * launch velocity whose arc is drawn on a LineRenderer.
 */
using UnityEngine;
using System.Collections;

public class TPSA_PlayerController : MonoBehaviour
{
    /// <summary>
    /// These references are hidden from the Inspector. Awake fills AimController and PAnimator only
    /// when they are unset, and it always overwrites the rest from components on this object and
    /// from the object named Main Camera.
    /// </summary>
    [HideInInspector]
    public CapsuleCollider PCollider;
    [HideInInspector]
    public TPSA_AimController AimController;
    [HideInInspector]
    public TPSA_IKArmSolver IKArmSolverLeft;
    [HideInInspector]
    public TPSA_IKArmSolver IKArmSolverRight;
    [HideInInspector]
    public TPSA_WeaponController PWController;
    [HideInInspector]
    public TPSA_PlayerCamera PCamera;
    [HideInInspector]
    public TPSA_PlayerInventory PInventory;
    [HideInInspector]
    public Animator PAnimator;

    public GameObject RagDoll;
    /// <summary>
    /// Only colliders on these layers count for the ground capsule test in checkIsGrounded.
    /// </summary>
    public LayerMask WalkableLayer;
    public float armorHealth;

    //Player Status
    public float Health = 100;
    public float MaxHealth = 100;
    /// <summary>
    /// Forward speed eased toward the Vertical axis, which is clamped to -3..3. It reaches the
    /// Animator as VerticalSpeed multiplied by crouchSpeed.
    /// </summary>
    public float CurrentSpeed = 0;
    /// <summary>
    /// Sideways speed eased toward the Horizontal axis with the same clamp and easing as
    /// CurrentSpeed.
    /// </summary>
    public float CurrentHorizontalSpeed = 0;
    /// <summary>
    /// Mouse X eased by a factor of 0.1 per frame. HandleInput uses its size to decide CanTurn.
    /// </summary>
    public float TurnRate = 0;
    /// <summary>
    /// Sent to the Animator as the Weapon integer unless the character is busy. Zero blocks aiming,
    /// the A key toggles aim for ids 1 to 5, and it toggles grenade holding for id 7.
    /// </summary>
    public int WeaponId = 0;
    public bool IsDead = false;
    public bool IsAimed = false;
    public bool IsAimedInCover = false;
    public bool IsCrouched = false;
    /// <summary>
    /// True only while not aimed, fully stopped, not attacking and turning the mouse past 0.1.
    /// While it is set, ApplySpeed uses the raw vertical input without easing.
    /// </summary>
    public bool CanTurn = false;
    /// <summary>
    /// When false, Update zeroes the Animator speeds and returns, and FixedUpdate and LateUpdate do
    /// nothing.
    /// </summary>
    public bool CanControll = true;
    /// <summary>
    /// PickObject requires this flag, and PickUpEnd clears it once a pickup completes.
    /// </summary>
    public bool CanPickup = false;
    public bool IsHoldingWeapon = false;
    public bool IsShooting = false;
    public bool IsReloading = false;
    public bool IsGrounded = false;
    /// <summary>
    /// Multiplier for every force vector that ApplyGravity builds.
    /// </summary>
    public float GravityForce = 70f;
    /// <summary>
    /// Scales CurrentSpeed before it is written to the VerticalSpeed parameter.
    /// </summary>
    public float crouchSpeed = 1f;
    public bool IsAttacking = false;
    public bool IsHealing = false;
    public bool UseMelee = false;
    public bool IsInCover = false;
    public bool IsHoldingGrenade = false;
    public bool IsPushing = false;
    /// <summary>
    /// Toggled with LeftShift. While it is on and the character moves straight forward,
    /// CurrentSpeed eases toward the maximum of 3 instead of toward the input.
    /// </summary>
    public bool turbo = false;
    /// <summary>
    /// In cover this counts as holding the right mouse button for aiming.
    /// </summary>
    public bool ForceAimForTesting = false;
    public bool ForceSpeedUp = false;
    public bool die;
    /// <summary>
    /// Draws the grenade arc. Start calls SetWidth on it, so it has to be assigned before the
    /// object starts.
    /// </summary>
    public LineRenderer PredictionLine;

    /// <summary>
    /// Each hash is compared with AnimatorStateInfo.tagHash, so these strings have to match state
    /// tags in the Animator controller, not state names.
    /// </summary>
    private int NoWeaponHashTag = Animator.StringToHash("NoWeapon");
    private int PickObjectHashTag = Animator.StringToHash("PickObject");
    private int JumpHashTag = Animator.StringToHash("Jump");
    private int FallHashTag = Animator.StringToHash("Fall");
    private int LandHashTag = Animator.StringToHash("Land");
    private int RollHashTag = Animator.StringToHash("Roll");
    private int SlideHashTag = Animator.StringToHash("Slide");
    private int HealHashTag = Animator.StringToHash("Heal");
    private int StartCoverHashTag = Animator.StringToHash("StartCover");
    private int CoverHashTag = Animator.StringToHash("Cover");
    private int HitHashTag = Animator.StringToHash("Hit");
    private int GrenadeHashTag = Animator.StringToHash("Grenade");
    private int AttackHashTag = Animator.StringToHash("Attack");
    private int ReloadHashTag = Animator.StringToHash("Reload");

    private Transform PTransform;
    /// <summary>
    /// Name of a TPSA_Jump.Type member picked by checkOrPassOverObstacle. It is used directly as
    /// the name of an Animator bool parameter.
    /// </summary>
    private string jumpType = string.Empty;
    private Rigidbody PRigidBody;
    private float lastShootTime = 0;
    /// <summary>
    /// Capsule height and center recorded in Start. Slide and step-over shrink the capsule and
    /// restore it from these values.
    /// </summary>
    private float oldColliderHeight = 0;
    private Vector3 oldColliderVector = Vector3.zero;
    private TPSA_PickObject objectToPickup;
    /// <summary>
    /// World height that ApplyJumpHeight lerps the player toward early in the Jump state.
    /// </summary>
    private float jumpHeight = 0;
    private bool landed = false;
    /// <summary>
    /// True when LimitCoverMovement finds the cover ending on a side the player is not moving away
    /// from. Aiming while standing in cover and evading both depend on it.
    /// </summary>
    private bool reachCoverLimit = false;
    /// <summary>
    /// Gates the camera-facing rotation in LateUpdate. Cover, push, slide and step-over clear it,
    /// and their end steps set it again.
    /// </summary>
    private bool processCharRotation = true;
    private bool isSliding = false;
    /// <summary>
    /// True for the 0.28 s after cover aiming starts. During that time HandleInput keeps IsAimed
    /// false.
    /// </summary>
    private bool isAimingTransitionInCover = false;
    /// <summary>
    /// The last cover surface hit. Its normal sets the facing in Cover, and waitAimInCoverEnd uses
    /// it again.
    /// </summary>
    private RaycastHit coverHit = new RaycastHit();
    private float currentVerticalInput = 0;
    private float currentHorizontalInput = 0;
    private float lookWeight = 0;
    private bool wasPushing = false;
    private TPSA_PushObject pushObject;
    private bool wasCrouched = false;
    /// <summary>
    /// Position saved when cover aiming starts, restored when cover aiming ends.
    /// </summary>
    private Vector3 coverPositionBeforeAim;
    /// <summary>
    /// While true, FixedUpdate adds gravity only late in the Jump state instead of using the normal
    /// fall handling.
    /// </summary>
    private bool startedJump = false;

    //Players Points
    private Vector3 pTop = Vector3.zero;
    private Vector3 pMiddle = Vector3.zero;
    private Vector3 pDown = Vector3.zero;

    //Start Functions
    // Use this for initialization
    void Start()
    {
        // Start runs after Awake has assigned PCollider, so these are the unmodified capsule
        // dimensions that later restores go back to.
        if (PCollider != null)
        {
            oldColliderVector = PCollider.center;
            oldColliderHeight = PCollider.height;
        }
        if (PRigidBody == null)
        {
            PRigidBody = GetComponent<Rigidbody>();
        }

        PTransform = transform;
        
        PredictionLine.SetWidth(0.2f, 0.2f);
        // Only a starting value. Update replaces it with a computed launch velocity while a
        // grenade is held.
        startingVelocity = PTransform.position;
    }
    // Use this for initialization
    void Awake()
    {
        if (AimController == null)
        {
            AimController = this.gameObject.GetComponent<TPSA_AimController>();
        }

        if (PAnimator == null)
        {
            PAnimator = this.gameObject.GetComponent<Animator>();
        }
        PCollider = GetComponent<CapsuleCollider>();
        PWController = GetComponent<TPSA_WeaponController>();
        PInventory = GetComponent<TPSA_PlayerInventory>();
        PCamera = GameObject.Find("Main Camera").GetComponent<TPSA_PlayerCamera>();
        // Which solver counts as left or right depends on the order of the components on the
        // object. With fewer than two solvers the index throws.
        TPSA_IKArmSolver[] armSolvers = GetComponents<TPSA_IKArmSolver>();
        IKArmSolverLeft = armSolvers[0];
        IKArmSolverRight = armSolvers[1];

        PTransform = transform;

        // Example with lossyScale.y = 1: pTop is 3 above the position, pMiddle 2 above it, and
        // pDown 0.5 above it. setPlayerPoints repeats this calculation later.
        float ptHeight = PTransform.lossyScale.y;
        float midPointHeight = ptHeight / 2;
        Vector3 pTopMod = new Vector3(0, ptHeight + 1.0f, 0);
        Vector3 pDownMod = new Vector3(0, 0.5f, 0);
        Vector3 middleMod = new Vector3(0, midPointHeight + 0.5f, 0);
        pTop = PTransform.position + Vector3.up + pTopMod;
        pMiddle = PTransform.position + Vector3.up + middleMod;
        pDown = PTransform.position + Vector3.up - pDownMod;
    }
    //Update Functions
    void OnTriggerEnter(Collider other)
    {
        // The trigger object's name has to be exactly CoverPoint. Cover still needs its own
        // forward raycast to hit something before the character enters cover.
        if (other.gameObject.name.Equals("CoverPoint"))
        {
            this.Cover();
        }
    }
    void Update()
    {
        // Health reaching zero by any route runs Die here. After that, Update only disables
        // camera control and the arm IK each frame.
        if (Health <= 0)
        {
            Die();
        }
        if (IsDead)
        {
            PCamera.CanControll = false;
            IKArmSolverLeft.enabled = false;
            IKArmSolverRight.enabled = false;
            return;
        }
        if (!CanControll)
        {
            PAnimator.SetFloat("VerticalSpeed", 0);
            PAnimator.SetFloat("HorizontalSpeed", 0);
            PAnimator.SetFloat("TurnRate", 0);
            PAnimator.SetBool("Turn", false);
            return;
        }
        // Speed and input are updated first. Each Wait method then polls the Animator to advance
        // or finish an action started on an earlier frame.
        ApplySpeed();
        WeaponCheck();
        HandleInput();
        WaitStartCover();
        WaitPickObject();
        WaitStepOver();
        WaitUncover();
        waitSlide();
        waitRoll();
        WaitHeal();
        WaitHit();

        // Each Animator bool is written only when it differs from the flag, so repeated frames do
        // not reset it.
        if (PAnimator.GetBool("Aim") != IsAimed)
        {
            PAnimator.SetBool("Aim", IsAimed);
        }
        if (PAnimator.GetBool("CoverAim") != IsAimedInCover)
        {
            PAnimator.SetBool("CoverAim", IsAimedInCover);
        }
        if (PAnimator.GetBool("Grenade") != IsHoldingGrenade)
        {
            PAnimator.SetBool("Grenade", IsHoldingGrenade);
        }
        if (PAnimator.GetBool("Push") != IsPushing)
        {
            PAnimator.SetBool("Push", IsPushing);
        }

        if (IsHoldingGrenade)
        {
            if(!PredictionLine.enabled)
            {
                PredictionLine.enabled = true;
            }

            // Launch velocity from the camera LookAt point to the aim target, with lob setting the
            // flight time as a fraction of one second.
            startingVelocity = GetTrajectoryVelocity(PCamera.LookAt.position, PCamera.AimTarget.position, lob, new Vector3(0, -9.8f, 0));

            lob = Mathf.Clamp(lob, 0.1f, 1.5f);

            UpdatePredictionLine();
        }
        else
        {
            if(PredictionLine.enabled)
            {
                PredictionLine.enabled = false;
            }
        }

        if (PAnimator.GetBool("Turn") != CanTurn)
        {
            PAnimator.SetBool("Turn", CanTurn);
        }
        // IsGrounded is refreshed after HandleInput, so input checks this frame use the previous
        // frame's value.
        IsGrounded = checkIsGrounded();
        if (IsAimed || IsAimedInCover)
        {
            AimController.Active = true;
        }
        else
        {
            AimController.Active = false;
        }
        if (IKArmSolverLeft != null)
        {
            IKArmSolverLeft.IsActive = IsHoldingWeapon;
        }
        if (PCamera != null)
        {
            if (IsAimed || IsAimedInCover)
            {
                PCamera.IsAimed = true;
            }
            else
            {
                PCamera.IsAimed = false;
            }
            PCamera.IsCrouched = IsCrouched;
        }
        // Because this runs every frame, walking into a jump object starts a step-over without
        // pressing E.
        if (canInteract())
        {
            this.stepOver();
        }
        this.LimitCoverMovement();
        this.checkPush();
    }

    void LateUpdate()
    {
        if (!IsDead && CanControll)
        {
            if (PCamera != null)
            {
                if (processCharRotation)
                {
                    this.ProcessCharacterRotation();
                }
            }
        }
    }

    private bool checkIsGrounded()
    {
        // Capsule runs from the collider center down to 0.98 below the collider bottom, with
        // radius 0.22, and tests only WalkableLayer.
        return Physics.CheckCapsule(PCollider.bounds.center, new Vector3(PCollider.bounds.center.x, PCollider.bounds.min.y - 0.98f, PCollider.bounds.center.z), 0.22f, WalkableLayer);
    }

    /// <summary>
    /// Same point layout as in Awake, recomputed from the current position before each ray test
    /// that uses pTop, pMiddle or pDown.
    /// </summary>
    private void setPlayerPoints()
    {
        float ptHeight = PTransform.lossyScale.y;
        float midPointHeight = ptHeight / 2;
        Vector3 pTopMod = new Vector3(0, ptHeight + 1.0f, 0);
        Vector3 pDownMod = new Vector3(0, 0.5f, 0);
        Vector3 middleMod = new Vector3(0, midPointHeight + 0.5f, 0);
        pTop = PTransform.position + Vector3.up + pTopMod;
        pMiddle = PTransform.position + Vector3.up + middleMod;
        pDown = PTransform.position + Vector3.up - pDownMod;
    }

    //Physics Update Functions
    void FixedUpdate()
    {
        if (IsDead)
        {
            return;
        }

        if (!CanControll)
        {
            return;
        }
        // During a step-over jump, gravity is added only after 0.65 of the Jump state's normalized
        // time. Once layer 0 is no longer in a state tagged Jump, startedJump clears.
        if (startedJump)
        {
            if (this.currentStateInfoTag(0) == JumpHashTag)
            {
                float t = this.currentAnimationTime(0);
                if (t > 0.65f)
                {
                    ApplyGravity();
                }
            }
            else
            {
                startedJump = false;
            }
        }
        else if (!IsGrounded)
        {
            ApplyGravity();
            FallLand();
        }
        else
        {
            FallLand();
        }

        // Moving forward adds gravity again, unless the character is sliding. While airborne and
        // moving, ApplyGravity can therefore run twice in one physics step.
        if (!startedJump)
        {
            if (CurrentSpeed > 0 && this.currentStateInfoTag(0) != SlideHashTag)
            {
                ApplyGravity();
            }
        }
    }

    void OnAnimatorIK(int layerIndex)
    {
        if (IsPushing || IsInCover)
        {
            if (!IsAimed || !IsAimedInCover)
            {
                // The Lerp factor is deltaTime times 2. At 60 fps roughly 3% of the remaining gap
                // closes each frame, so the look weight fades out over a few seconds.
                lookWeight = Mathf.Lerp(lookWeight, 0f, Time.deltaTime * 2f);
                PAnimator.SetLookAtWeight(lookWeight);
            }
            else
            {
                lookWeight = Mathf.Lerp(lookWeight, 0.51f, Time.deltaTime * 2f);
                PAnimator.SetLookAtWeight(lookWeight);
                PAnimator.SetLookAtPosition(PCamera.AimTarget.position);
            }
        }
        else
        {
            // Outside cover and pushing, the head always eases toward a weight of 0.51 on the
            // camera's aim target.
            lookWeight = Mathf.Lerp(lookWeight, 0.51f, Time.deltaTime * 2f);
            PAnimator.SetLookAtWeight(lookWeight);
            PAnimator.SetLookAtPosition(PCamera.AimTarget.position);
        }
        
        // While pushing, both hands are pinned to the push object's hand transforms, and the right
        // hand also takes that transform's rotation.
        if (IsPushing && pushObject != null)
        {
            PAnimator.SetIKPosition(AvatarIKGoal.LeftHand, pushObject.LeftHandPosition.position);
            PAnimator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1f);
            PAnimator.SetIKPosition(AvatarIKGoal.RightHand, pushObject.RightHandPosition.position);
            PAnimator.SetIKRotation(AvatarIKGoal.RightHand, pushObject.RightHandPosition.rotation);
            PAnimator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1f);
            PAnimator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1f);
        }
    }
    private void ProcessCharacterRotation()
    {
        if (PTransform == null)
        {
            return;
        }
        Quaternion rot = Quaternion.identity;
        if (IsAimed)
        {
            // Combines the player's x and z quaternion components with the camera's y and w. The
            // Slerp factor of 28 times deltaTime turns the body quickly toward the camera heading
            // while aiming.
            rot = new Quaternion(PTransform.rotation.x, PCamera.MCamera.rotation.y, PTransform.rotation.z, PCamera.MCamera.rotation.w);
            PTransform.rotation = Quaternion.Slerp(PTransform.rotation, rot, Time.deltaTime * 28f);
        }
        else if (currentHorizontalInput != 0 || currentVerticalInput != 0)
        {
            // turnSpeed is the size of CurrentSpeed. When forward speed is exactly zero, it is the
            // size of CurrentHorizontalSpeed instead.
            float turnSpeed = 0f;
            if (CurrentSpeed < 0)
            {
                turnSpeed = -CurrentSpeed;
            }
            else if (CurrentSpeed > 0)
            {
                turnSpeed = CurrentSpeed;
            }
            else
            {
                if (CurrentHorizontalSpeed < 0)
                {
                    turnSpeed = -CurrentHorizontalSpeed;
                }
                else if (CurrentHorizontalSpeed > 0)
                {
                    turnSpeed = CurrentHorizontalSpeed;
                }

                if (CurrentSpeed > 0.7)
                {
                    turnSpeed += 7;
                }
            }

            rot = new Quaternion(PTransform.rotation.x, PCamera.MCamera.rotation.y, PTransform.rotation.z, PCamera.MCamera.rotation.w);

            // Slerp factor example: base 4.5 plus turnSpeed, the size of CurrentSpeed.
            PTransform.rotation = Quaternion.Slerp(PTransform.rotation, rot, Time.deltaTime * (4.5f + turnSpeed));
        }
        // Removes any pitch and roll the blended rotation introduced, leaving only yaw.
        PTransform.localEulerAngles = new Vector3(0, PTransform.localEulerAngles.y, 0);
    }

    private void ApplySpeed()
    {
        //control
        float Max = 3f;
        float Min = -3f;

        // The raw axis values are stored before clamping, and rotation, roll and evade read these
        // stored values.
        float vertical = ControlFreak2.CF2Input.GetAxis("Vertical");
        currentVerticalInput = vertical;
        if (vertical != 0)
        {
            vertical = Mathf.Clamp(vertical, Min, Max);
        }

        float horizontal = ControlFreak2.CF2Input.GetAxis("Horizontal");
        currentHorizontalInput = horizontal;
        if (horizontal != 0)
        {
            horizontal = Mathf.Clamp(horizontal, Min, Max);
        }
        if (!CanTurn)
        {
            if (vertical != 0)
            {
                // Turbo example: from CurrentSpeed 1 each frame adds (3 - 1) * 0.016 = 0.032. It
                // applies only with almost no sideways speed and some forward speed.
                if (turbo && CurrentHorizontalSpeed <= 0.1f && CurrentSpeed > 0.1f)
                {
                    CurrentSpeed = Mathf.Lerp(CurrentSpeed, Max, 0.016f);
                }
                else
                {
                    // With a factor of 0.09 per frame, a jump from 0 to input 1 gives 0.09, then
                    // 0.1719, then about 0.246, and so on.
                    CurrentSpeed = Mathf.Lerp(CurrentSpeed, vertical, 0.09f);
                }
            }
            else
            {
                // Speeds within 0.01 of zero snap to exactly zero. Other code tests for zero with
                // exact comparisons, so this snap is what lets those tests pass.
                if (CurrentSpeed < -0.01f || CurrentSpeed > 0.01f)
                {
                    CurrentSpeed = Mathf.Lerp(CurrentSpeed, 0, 0.09f);
                }
                else
                {
                    CurrentSpeed = 0;
                }
            }
        }
        else
        {       
            // While turning on the spot, vertical input is applied without easing.
            CurrentSpeed = vertical;
        }
        if (horizontal != 0)
        {
            CurrentHorizontalSpeed = Mathf.Lerp(CurrentHorizontalSpeed, horizontal, 0.09f);
        }
        else
        {
            if (CurrentHorizontalSpeed < -0.01f || CurrentHorizontalSpeed > 0.01f)
            {
                CurrentHorizontalSpeed = Mathf.Lerp(CurrentHorizontalSpeed, 0, 0.09f);
            }
            else
            {
                CurrentHorizontalSpeed = 0;
            }
        }
        PAnimator.SetFloat("VerticalSpeed", CurrentSpeed * crouchSpeed);
        PAnimator.SetFloat("HorizontalSpeed", CurrentHorizontalSpeed);

        TurnRate = Mathf.Lerp(TurnRate, ControlFreak2.CF2Input.GetAxis("Mouse X"), 0.1f);
        PAnimator.SetFloat("TurnRate", TurnRate);

        if (PAnimator.GetBool("Crouch") != IsCrouched)
        {
            PAnimator.SetBool("Crouch", IsCrouched);
        }
    }

    void ApplyGravity()
    {
        // In the Fall state the force combines the current x velocity, -1 downward and
        // CurrentSpeed * 3 forward, and it is applied once in world space and once in local space.
        // With GravityForce 70 and CurrentSpeed 1 that is (70·vx, -70, 210) each time.
        if (this.currentStateInfoTag(0) == FallHashTag)
        {
            Vector3 force = new Vector3(PRigidBody.velocity.x, -1f, CurrentSpeed * 3f);
            PRigidBody.AddForce(force * GravityForce);
            PRigidBody.AddRelativeForce(force * GravityForce);
        }
        else
        {
            // Outside the Fall state a downward pull of GravityForce is applied in world space,
            // and once more in local space while moving forward.
            Vector3 force = new Vector3(0, -1f, 0);
            PRigidBody.AddForce(force * GravityForce);
            if (CurrentSpeed > 0)
            {
                PRigidBody.AddRelativeForce(force * GravityForce);
            }
        }
    }

    private void FallLand()
    {
        bool falling = false;
        // Rolling and sliding do not count as falling even when the character is off the ground.
        if (!IsGrounded && this.currentStateInfoTag(0) != RollHashTag && this.currentStateInfoTag(0) != SlideHashTag)
        {
            landed = false;
            falling = true;
        }
        // wasFalling latches on and stays set until a Land-tagged state is reached. Until then
        // canInteract and aiming are blocked.
        if (falling && !wasFalling)
        {
            wasFalling = true;
        }
        if (PAnimator.GetBool("Fall") != falling)
        {
            PAnimator.SetBool("Fall", falling);
        }
        // The Land bool is set once per landing. When layer 0 enters a state tagged Land, both the
        // bool and wasFalling clear.
        if (wasFalling && IsGrounded)
        {
            if (!landed && !PAnimator.GetBool("Land"))
            {
                landed = true;
                PAnimator.SetBool("Land", true);
            }
            if (this.currentStateInfoTag(0) == LandHashTag)
            {
                PAnimator.SetBool("Land", false);
                wasFalling = false;
            }
        }
    }

    private void HandleInput()
    {
        if (IsDead)
        {
            return;
        }

        //Aim
        if (ControlFreak2.CF2Input.GetButton("Fire2") && WeaponId > 0 && !wasFalling && IsGrounded && !isPassingOver && !isSliding && this.currentStateInfoTag(0) != RollHashTag && !isRolling && !isSliding && !IsReloading && this.currentStateInfoTag(2) != HealHashTag)
        {
            // Because && binds tighter than ||, this reads as: in the Cover state without cover
            // aim, or during the cover aim transition.
            if (this.currentStateInfoTag(0) == CoverHashTag && !IsAimedInCover || isAimingTransitionInCover)
            {
                IsAimed = false;
            }
            else if (PWController.CurrentSelectedWeapon != null && PWController.CurrentSelectedWeapon.BulletType != TPSA_BulletType.Type.None)
            {
                // The middle mouse button toggles the scope, only for weapons with UseScope.
                if (ControlFreak2.CF2Input.GetMouseButtonDown(2))
                {
                    if (PWController.CurrentSelectedWeapon.UseScope)
                    {
                        //Active Scope
                        PWController.ActivateScope = !PWController.ActivateScope;
                    }
                }

                // A grenade weapon enters grenade holding instead of aiming, which turns on the
                // prediction line in Update.
                if (PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Grenade)
                {
                    IsAimed = false;
                    IsHoldingGrenade = true;
                }
                else
                {
                    IsHoldingGrenade = false;
                    IsAimed = true;
                }
            }
            else
            {
                IsHoldingGrenade = false;
                IsAimed = false;
            }
        }

        //Crouch
        if (canInteract() && ControlFreak2.CF2Input.GetKeyDown(KeyCode.C))
        {
            IsCrouched = !IsCrouched;
        }

        //Melee
        if (WeaponId > 0 && PWController.CurrentSelectedWeapon != null && (PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.None || PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Grenade) && !IsCrouched)
        {
            UseMelee = true;
        }
        else
        {
            UseMelee = false;
        }

        //Shooting
        if (IsAimed && !PWController.ReachMinimumDistance && ControlFreak2.CF2Input.GetButton("Fire1") && this.currentStateInfoTag(0) != RollHashTag && this.currentStateInfoTag(2) != HealHashTag)
        {
            if (PWController.CurrentSelectedWeapon.BulletsLeft > 0)
            {
                // lastShootTime holds the next allowed shot time. With ShootTimeout 0.1 and a shot
                // at time 5.0, the next shot can happen after 5.1.
                if (lastShootTime < Time.time)
                {
                    lastShootTime = Time.time + PWController.CurrentSelectedWeapon.ShootTimeout;
                    PWController.WhileShooting();
                    IsShooting = true;
                }
            }
            else
            {
                IsShooting = false;
                // With an empty magazine it reloads if bullet boxes remain. Otherwise it still
                // calls WhileShooting, which shows an empty gunfire.
                if (PWController.CurrentSelectedWeapon.BulletBoxCount > 0 && !IsReloading)
                {
                    ReloadWeapon();
                }
                else
                {
                    //Call the WhileShoot to show an empty gunfire
                    PWController.WhileShooting();
                }
            }
        }
        else
        {
            IsShooting = false;
            if (!IsAimed && PWController.CurrentSelectedWeapon != null && UseMelee && ControlFreak2.CF2Input.GetButton("Fire1"))
            {
                if (PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Grenade)
                {
                    // A throw starts only once per ShootTimeout, only while holding a grenade, and
                    // not while layer 0 is already in the Grenade state. The actual throw follows
                    // 0.09 s later.
                    if (lastShootTime < Time.time && IsHoldingGrenade)
                    {
                        if (this.currentStateInfoTag(0) != GrenadeHashTag)
                        {
                            lastShootTime = Time.time + PWController.CurrentSelectedWeapon.ShootTimeout;
                            IsAttacking = true;
                            StartCoroutine(waitThrowGrenade());
                        }
                    }
                    else
                    {
                        IsAttacking = false;
                    }
                }
                else
                {
                    IsAttacking = true;
                }
            }
            else
            {
                IsAttacking = false;
            }
        }
        if (PAnimator.GetBool("UseMelee") != UseMelee)
        {
            PAnimator.SetBool("UseMelee", UseMelee);
        }
        // The Shoot bool follows IsAttacking while holding a grenade and IsShooting otherwise, so
        // one parameter covers both throwing and firing.
        if (IsHoldingGrenade)
        {
            if (PAnimator.GetBool("Shoot") != IsAttacking)
            {
                PAnimator.SetBool("Shoot", IsAttacking);
            }
        }
        else
        {
            if (PAnimator.GetBool("Shoot") != IsShooting)
            {
                PAnimator.SetBool("Shoot", IsShooting);
            }
        }
        if (PAnimator.GetBool("Attack") != IsAttacking)
        {
            PAnimator.SetBool("Attack", IsAttacking);
        }
        if (PAnimator.GetBool("Heal") != IsHealing)
        {
            PAnimator.SetBool("Heal", IsHealing);
        }

        //Pick / Step Up / Charge
        if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.Alpha1))
        {
            PWController.SelectPrevWeapon();
        }

        if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.Alpha2))
        {
            PWController.SelectNextWeapon();
        }

        // E both tries a pickup and tries a step-over in the same frame.
        if (CanPickup && ControlFreak2.CF2Input.GetKeyDown(KeyCode.E) && canInteract())
        {
            PickObject();
        }
        if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.E) && canInteract())
        {
            stepOver();
        }

        //Change from running to man in arms
        if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.A))
        {
            //if not grenade
            if (WeaponId < 6 && WeaponId > 0)
            {
                IsAimed = !IsAimed;
            }

            //if grenade
            else if (WeaponId.Equals(7))
            {
                IsHoldingGrenade = !IsHoldingGrenade;
            }
        }

        //Cover
        if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.X) && canInteract())
        {
            Cover();
        }

        if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.R) && canInteract())
        {
            ReloadWeapon();
        }

        if(ControlFreak2.CF2Input.GetKeyDown(KeyCode.LeftShift) && canInteract())
		{
			turbo = !turbo;
		}

        // Standing cover aim needs reachCoverLimit, meaning the player is at an edge. Crouched
        // cover aim is allowed anywhere along the cover.
        if (IsInCover)
        {
            if (ControlFreak2.CF2Input.GetMouseButton(1) || ForceAimForTesting)
            {
                if (PWController.CurrentSelectedWeapon != null && PWController.CurrentSelectedWeapon.BulletType != TPSA_BulletType.Type.None)
                {
                    bool canAimInCover = true;
                    if (!IsCrouched)
                    {
                        if (!reachCoverLimit)
                        {
                            canAimInCover = false;
                        }
                    }
                    if (canAimInCover)
                    {
                        // On the first frame of cover aiming it saves the crouch state and
                        // position, then starts the 0.28 s transition. The character stands up for
                        // the whole time it aims.
                        if (!IsAimedInCover)
                        {
                            wasCrouched = IsCrouched;
                            coverPositionBeforeAim = PTransform.position;
                            isAimingTransitionInCover = true;
                            StartCoroutine(waitAimInCoverStart());
                        }
                        IsAimedInCover = true;
                        IsCrouched = false;
                    }
                }
                else
                {
                    // Ending cover aim restores the saved crouch, and after 0.28 s
                    // waitAimInCoverEnd moves the player back to the saved position.
                    if (IsAimedInCover)
                    {
                        IsCrouched = wasCrouched;
                        StartCoroutine(waitAimInCoverEnd());
                    }
                    IsAimedInCover = false;
                    processCharRotation = false;
                }
            }
            else
            {
                if (IsAimedInCover)
                {
                    IsCrouched = wasCrouched;
                    StartCoroutine(waitAimInCoverEnd());
                }
                IsAimedInCover = false;
                processCharRotation = false;
            }

            //Leave cover
            if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.S))
            {
                Uncover(false);
            }
            if (reachCoverLimit)
            {
                //Evade
                if (CurrentHorizontalSpeed != 0)
                {
                    if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.W))
                    {
                        Uncover(false);
                    }
                    else if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.Space))
                    {
                        Uncover(true);
                    }
                }
                else
                {
                    if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.W))
                    {
                        Uncover(false);
                    }
                    if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.Space))
                    {
                        Uncover(true);
                    }
                }
            }
        }

        //Bandage
        if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.G) && canInteract())
        {
            Heal();
        }

        //Roll, Slide
        if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.Space) && canInteract())
        {
            if (CurrentSpeed >= 1.3f && CurrentHorizontalSpeed == 0)
            {
                slide();
            }
            else
            {
                roll();
            }
        }

        // Turning on the spot needs a turn rate beyond ±0.1 with both speeds exactly zero and no
        // attack.
        if (!IsAimed)
        {
            if (TurnRate > 0.1f || TurnRate < -0.1f)
            {
                if (!IsAttacking && CurrentSpeed == 0 && CurrentHorizontalSpeed == 0)
                {
                    CanTurn = true;
                }
                else
                {
                    CanTurn = false;
                }
            }
            else
            {
                CanTurn = false;
            }
        }
        else
        {
            CanTurn = false;
        }

        // Root motion is turned off only while a melee attack is running. In every other case
        // animation moves the body.
        if (UseMelee)
        {
            if (IsAttacking)
            {
                PAnimator.applyRootMotion = false;
            }
            else
            {
                PAnimator.applyRootMotion = true;
            }
        }
        else
        {
            PAnimator.applyRootMotion = true;
        }
    }

    /// <summary>
    /// Waits for the cover aim transition, then lets aiming and rotation resume.
    /// </summary>
    IEnumerator waitAimInCoverStart(float time = 0.28f)
    {
        yield return new WaitForSeconds(time);
        isAimingTransitionInCover = false;
        processCharRotation = true;
    }
    /// <summary>
    /// Snaps back to the position saved before cover aiming and faces the cover surface again.
    /// </summary>
    IEnumerator waitAimInCoverEnd(float time = 0.28f)
    {
        yield return new WaitForSeconds(time);
        PTransform.position = coverPositionBeforeAim;        
        PTransform.forward = -coverHit.normal;
    }

    /// <summary>
    /// The low ray from pDown has to hit within 0.5 for cover to exist. If the ray from pMiddle
    /// misses, the cover is low and the character crouches. Otherwise the middle hit becomes the
    /// cover surface.
    /// </summary>
    private void Cover()
    {
        if (IsInCover)
        {
            return;
        }

        //Define player points
        setPlayerPoints();

        Debug.DrawRay(pDown, PTransform.forward, Color.yellow);
        if (Physics.Raycast(pDown, PTransform.forward, out coverHit, 0.5f))
        {
            RaycastHit middleHit;
            if (!Physics.Raycast(pMiddle, PTransform.forward, out middleHit, 0.5f))
            {
                IsCrouched = true;
            }
            else
            {
                coverHit = middleHit;
            }
            // Faces straight into the cover surface and turns off camera rotation while in cover.
            PTransform.forward = -coverHit.normal;
            processCharRotation = false;
            IsInCover = true;
            reachCoverLimit = false;
            PAnimator.SetBool("Crouch", IsCrouched);
            PAnimator.SetBool("StartCover", true);
            PAnimator.SetBool("InCover", true);
            PAnimator.SetInteger("EvadeSide", 0);
        }
    }

    /// <summary>
    /// evadeSide is 1 or -1 only when evading with horizontal input beyond 0.1, and 0 otherwise.
    /// wasUncovering keeps LimitCoverMovement off until WaitUncover clears it.
    /// </summary>
    private void Uncover(bool Evade)
    {
        if (!IsInCover)
        {
            return;
        }

        wasUncovering = true;
        IsInCover = false;

        int evadeSide = 0;
        if (Evade)
        {
            if (currentHorizontalInput > 0.1f)
            {
                evadeSide = 1;
            }
            else if (currentHorizontalInput < -0.1f)
            {
                evadeSide = -1;
            }
        }
        PAnimator.SetInteger("EvadeSide", evadeSide);
        PAnimator.SetBool("InCover", false);
    }

    private void WaitStartCover()
    {
        if (!IsInCover || IsDead)
        {
            return;
        }

        // Once layer 0 reaches the StartCover state, the StartCover bool is cleared and
        // VerticalSpeed is damped toward zero with a damp time of 5.
        if (StartCoverHashTag == this.currentStateInfoTag(0))
        {
            PAnimator.SetFloat("VerticalSpeed", 0, 5f, Time.deltaTime);
            if (PAnimator.GetBool("StartCover"))
            {
                PAnimator.SetBool("StartCover", false);
            }
        }
    }

    private void WaitUncover()
    {
        if (IsInCover || !wasUncovering || IsDead)
        {
            return;
        }

        // Camera rotation returns once the Cover-tagged state passes 0.15 of its normalized time
        // after leaving cover.
        if (CoverHashTag == this.currentStateInfoTag(0))
        {
            float t = this.currentAnimationTime(0);
            if (t > 0.15f)
            {
                wasUncovering = false;
                processCharRotation = true;
            }
        }
    }

    private void LimitCoverMovement()
    {
        if (!IsInCover || wasUncovering)
        {
            return;
        }

        // Each side probe starts 0.9 to the side and 0.8 up and looks 1 unit forward. A miss means
        // the cover ends on that side.
        Vector3 rightPoint = PTransform.position + PTransform.right * 0.9f;
        rightPoint.y += 0.8f;
        Vector3 leftPoint = PTransform.position + -PTransform.right * 0.9f;
        leftPoint.y += 0.8f;

        bool limit = false;
        RaycastHit hit;

        if (!Physics.Raycast(rightPoint, PTransform.forward, out hit, 1f))
        {
            limit = true;
            PAnimator.SetFloat("HorizontalSpeed", 0, 1f, Time.deltaTime);
            PAnimator.SetInteger("CoverSide", 1);
            // The edge only counts as a limit while the player is not moving back away from it. If
            // both sides miss, the left-side result decides.
            if (CurrentHorizontalSpeed < -0.05f)
            {
                limit = false;
            }
        }
        if (!Physics.Raycast(leftPoint, PTransform.forward, out hit, 1f))
        {
            limit = true;
            PAnimator.SetFloat("HorizontalSpeed", 0, 1f, Time.deltaTime);
            PAnimator.SetInteger("CoverSide", -1);
            if (CurrentHorizontalSpeed > 0.05f)
            {
                limit = false;
            }
        }

        //Define player points
        setPlayerPoints();

        // Distance is measured from the transform position, not from the ray origin. Beyond 2.878
        // the player creeps forward at 1.2 units per second.
        if (Physics.Raycast(pMiddle, PTransform.forward, out coverHit, 1.7f))
        {
            Debug.DrawRay(pMiddle, PTransform.forward, Color.yellow);
            float distance = Vector3.Distance(PTransform.position, coverHit.point);
            if (distance > 2.878f)
            {
                PTransform.Translate(new Vector3(0, 0, 1.2f) * Time.deltaTime);
            }
        }

        if (!limit)
        {
            PAnimator.SetInteger("CoverSide", 0);
        }
        reachCoverLimit = limit;
    }

    private bool isAimedbefore = false;
    /// <summary>
    /// Reload is refused while already reloading, for no weapon, no-bullet, grenade and rocket
    /// launcher types, and when the magazine is full.
    /// </summary>
    public void ReloadWeapon()
    {
        if (IsReloading)
        {
            return;
        }
        else if (PWController.CurrentSelectedWeapon == null || PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.None || PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Grenade || PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.RocketLauncher)
        {
            return;
        }
        else if (PWController.CurrentSelectedWeapon.BulletsLeft >= PWController.CurrentSelectedWeapon.MaxBullets)
        {
            return;
        }

        IsReloading = true;
        // The Reload bool starts the layer 2 animation, and waitReload clears it once that state
        // is entered.
        PAnimator.SetBool("Reload", true);

        if (PWController.CurrentSelectedWeapon.ReloadSound != null)
        {
            TPSA_Utils.PlaySoundAtPosition(PWController.CurrentSelectedWeapon.ReloadSound, PWController.CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.6f, PWController.CurrentSelectedWeapon.MuzzleFlashPosition, 1f);
        }
        StartCoroutine(waitReload());

    }

    /// <summary>
    /// Polls every 0.1 s. It finishes when the Reload-tagged layer 2 state is past 0.15 and in a
    /// transition, then calls WhileReloading and clears IsReloading.
    /// </summary>
    private IEnumerator waitReload()
    {
        bool waitReload = true;

        while (waitReload)
        {
            if (this.currentStateInfoTag(2) == ReloadHashTag)
            {
                if (PAnimator.GetBool("Reload"))
                {
                    PAnimator.SetBool("Reload", false);
                }
                if (PAnimator.GetCurrentAnimatorStateInfo(2).normalizedTime > 0.15f && PAnimator.IsInTransition(2))
                {
                    waitReload = false;
                }
            }
            if (waitReload)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        PWController.WhileReloading();
        IsReloading = false;
    }

    /// <summary>
    /// isPassingOver spans a step-over from stepOver until StepOverEnd passes 0.6. RollingStarted
    /// stays true from the roll request until the Roll state is reached.
    /// </summary>
    bool isPassingOver = false;
    bool isRolling = false;
    bool RollingStarted = false;
    bool isPickingObject = false;
    bool wasFalling = false;
    bool wasHealing = false;
    bool wasUncovering = false;
    /// <summary>
    /// Runs 0.09 s after the throw input, then fires the grenade through WhileShooting.
    /// </summary>
    private IEnumerator waitThrowGrenade()
    {
        yield return new WaitForSeconds(0.09f);
        ThrowGrenade();
    }

    private void ThrowGrenade()
    {
        PWController.WhileShooting();
    }

    private Vector3 startingVelocity = Vector3.zero;
    private float lob = 0.75f;
    /// <summary>
    /// Returns the launch velocity last computed in Update while a grenade was held.
    /// </summary>
    public Vector3 GetStartingVelocity()
    {
        return startingVelocity;
    }
    /// <summary>
    /// Samples up to 180 steps of the arc using three times startingVelocity. Each segment from the
    /// previous point is raycast, and the first hit cuts the line at that step.
    /// </summary>
    private void UpdatePredictionLine()
    {
        PredictionLine.SetVertexCount(180);

        Vector3 pos = PCamera.LookAt.position;

        for (int i = 0; i < 180; i++)
        {
            Vector3 s = GetTrajectoryPoint(PCamera.LookAt.position, startingVelocity * 3, i, 1f, new Vector3(0, -9.8f, 0));
            Vector3 direction = s - pos;
            direction.Normalize();

            float distance = Vector3.Distance(s, pos);
            RaycastHit hit = new RaycastHit();

            if (Physics.Raycast( pos, direction, out hit, distance))
            {
                PredictionLine.SetPosition(i, hit.point);
                PredictionLine.SetVertexCount(i);
                break;
            }
            else
            {
                pos = s;
                PredictionLine.SetPosition(i, s);
            }
        }
    }

    private Vector3 GetTargetPosition()
    {
        Vector3 targetPos = new Vector3(PCamera.AimTarget.position.x, PCamera.AimTarget.position.y + 1.8f, PCamera.AimTarget.position.z + 2.8f);

        return targetPos;
    }

    /// <summary>
    /// Position after timestep discrete physics steps: start + n·v·dt + (n² + n)/2·g·dt². With dt
    /// 0.02, n 50, v (0,10,0) and g (0,-9.8,0), y = 10 - 1275·0.00392 ≈ 5.0.
    /// </summary>
    private Vector3 GetTrajectoryPoint(Vector3 startingPosition, Vector3 initialVelocity, float timestep, float lob, Vector3 gravity)
    {
        float physicsTimestep = Time.fixedDeltaTime;
        Vector3 stepVelocity = initialVelocity * physicsTimestep;

        Vector3 stepGravity = gravity * physicsTimestep * physicsTimestep;

        return startingPosition + timestep * stepVelocity + (timestep * timestep + timestep) * stepGravity / 2f;
    }

    /// <summary>
    /// Inverts the step formula from GetTrajectoryPoint. It picks the velocity that reaches the
    /// target after n steps, where n = ceil(1/dt)·lob. With dt 0.02 and lob 0.75, n is 37.5 steps,
    /// about 0.75 s of flight.
    /// </summary>
    public static Vector3 GetTrajectoryVelocity(Vector3 startingPosition, Vector3 targetPosition, float lob, Vector3 gravity)
    {
        float physicsTimestep = Time.fixedDeltaTime;

        // number of physics steps per second
        float totalTime = Mathf.Ceil(1f / physicsTimestep);

        // calculate the number of timesteps
        totalTime *= lob;

        Vector3 stepGravity = physicsTimestep * physicsTimestep * gravity;

        Vector3 velocity = ((startingPosition + (totalTime * totalTime + totalTime) * stepGravity / 2f - targetPosition) * -1f) / totalTime;

        // adjust the velocity according to the physics timestep
        velocity /= physicsTimestep;

        return velocity;
    }

    /// <summary>
    /// Pushing is skipped while stepping over, in cover, airborne, aiming or attacking.
    /// </summary>
    private void checkPush()
    {
        if (isPassingOver || IsInCover || !IsGrounded || IsAimed || IsAimedInCover || IsAttacking)
        {
            return;
        }

        RaycastHit hit;
        TPSA_PushObject po = null;

        //Define player points
        setPlayerPoints();

        // The ray reaches 1.8, but only hits within 1.0 at a forward speed above 0.4 count as
        // pushing.
        if (Physics.Raycast(pMiddle, PTransform.forward, out hit, 1.8f) && CurrentSpeed > 0.4f)
        {

            if (hit.collider == null)
            {
                return;
            }

            if (hit.distance > 1.0f)
            {
                return;
            }

            if (CurrentSpeed > 0.4f)
            {
                GameObject hitObject = hit.collider.gameObject;
                if (hitObject == null) {
                    return;
                }

                po = hit.collider.gameObject.GetComponent<TPSA_PushObject>();
                if (po != null)
                {
                    // The player's velocity is copied to the push object's parent Rigidbody only
                    // while the player moves at 0.9 or slower.
                    if (PRigidBody.velocity.magnitude <= 0.9f)
                    {
                        po.ParentRigidbody.velocity = PRigidBody.velocity;
                    }

                    PTransform.forward = -hit.normal;
                    processCharRotation = false;
                    IsPushing = true;
                    wasPushing = true;
                   
                }
                else
                {
                    IsPushing = false;
                }
            }
            else
            {
                IsPushing = false;
            }
        }
        else
        {
            IsPushing = false;
        }


        // When a push ends, camera rotation that checkPush turned off is turned back on.
        if (wasPushing && !IsPushing)
        {
            if (!processCharRotation)
            {
                processCharRotation = true;
            }
        }
        
        // pushObject is what OnAnimatorIK reads for hand targets. It is set while pushing and
        // cleared otherwise.
        if (IsPushing && po != null)
        {
            if (pushObject == null)
            {
                pushObject = po;
            }
        }
        else
        {
            if (pushObject != null)
            {
                pushObject = null;
            }
        }
    }

    /// <summary>
    /// A slide cannot start during another slide, a roll, or while in cover.
    /// </summary>
    private void slide()
    {
        if (isSliding)
        {
            return;
        }

        if (isRolling)
        {
            return;
        }

        if (IsInCover)
        {
            return;
        }

        isSliding = true;
        PAnimator.SetBool("Slide", isSliding);
    }

    private void waitSlide()
    {
        // After 0.1 of the slide the Slide bool is cleared so the state does not restart.
        if (this.currentStateInfoTag(0) == SlideHashTag && this.currentAnimationTime(0) > 0.1f)
        {
            PAnimator.SetBool("Slide", false);
            if (this.currentAnimationTime(0) > 0.75f)
            {
                isSliding = false;
                //revert slide collider changes
                if (PCollider.height != oldColliderHeight)
                {
                    PCamera.LookAt.position = new Vector3(PCamera.LookAt.position.x, PCamera.LookAt.position.y + 2.5f, PCamera.LookAt.position.z);
                    PCollider.height = oldColliderHeight;
                    PCollider.center = oldColliderVector;
                    processCharRotation = true;
                }
            }
            else
            {
                // Early in the slide the capsule drops to height 0.15 with center y 0, and the
                // camera LookAt moves down 2.5.
                if (PCollider.height == oldColliderHeight)
                {
                    processCharRotation = false;
                    PCollider.height = 0.15f;
                    PCollider.center = new Vector3(PCollider.center.x, 0f, PCollider.center.z);
                    PCamera.LookAt.position = new Vector3(PCamera.LookAt.position.x, PCamera.LookAt.position.y - 2.5f, PCamera.LookAt.position.z);
                }
            }
        }
    }

    /// <summary>
    /// A roll cannot start during another roll, in cover, or with backward input.
    /// </summary>
    private void roll()
    {
        if (isRolling)
        {
            return;
        }

        if (IsInCover)
        {
            return;
        }

        float hori = ControlFreak2.CF2Input.GetAxis("Horizontal");
        float vert = ControlFreak2.CF2Input.GetAxis("Vertical");
        if (vert < 0)
        {
            return;
        }
        int side = 0;
        isRolling = true;
        RollingStarted = isRolling;
        // Any sideways input drops aim and weapon hold. Side is ±2 with forward input and ±1
        // without, negative to the left, and 0 straight ahead.
        if (hori != 0)
        {
            IsAimed = false;
            IsHoldingWeapon = false;
            if (hori < 0)
            {
                if (vert > 0)
                {
                    side = -2;
                }
                else
                {
                    side = -1;
                }
            }
            else if (hori > 0)
            {
                if (vert > 0)
                {
                    side = 2;
                }
                else
                {
                    side = 1;
                }
            }
        }

        IsInCover = false;
        PAnimator.SetInteger("RollSide", side);
        PAnimator.SetBool("Roll", isRolling);
    }

    private void waitRoll()
    {
        // Once layer 0 reaches the Roll state, the request is cleared. Until then RollingStarted
        // stays true, which keeps WeaponCheck from holding the weapon.
        if (isRolling && this.currentStateInfoTag(0) == RollHashTag)
        {
            isRolling = false;
            PAnimator.SetBool("Roll", isRolling);
            RollingStarted = false;
        }
        else if (isRolling)
        {
            RollingStarted = true;
        }
    }
    /// <summary>
    /// Starts a step-over by setting the Animator bool named by jumpType and leaving cover. It
    /// turns off camera rotation until StepOverEnd.
    /// </summary>
    private void stepOver()
    {
        if (isPassingOver)
        {
            return;
        }

        bool canPassOver = checkOrPassOverObstacle();

        if (!canPassOver)
        {
            return;
        }

        processCharRotation = false;
        isPassingOver = canPassOver;

        PAnimator.SetBool(jumpType, canPassOver);
        IsInCover = false;
    }

    private bool checkOrPassOverObstacle()
    {
        //Do nothing if already jumping
        if (isPassingOver)
        {
            return false;
        }

        RaycastHit hit;
        
        float obstacleDistanceCheck = 1f;

        float ptHeight = PTransform.lossyScale.y;

        float midPointHeight = ptHeight / 2;

        //Define player points
        setPlayerPoints();

        Vector3 middle = PTransform.position + new Vector3(0, 0.5f, 0);

        // The probe starts 0.5 above the feet and looks 1 unit ahead. The hit object needs a
        // TPSA_JumpObject, whose JumpType member name becomes jumpType.
        if (Physics.Raycast(middle, PTransform.forward, out hit, obstacleDistanceCheck))
        {
            if (hit.collider == null)
            {
                return false;
            }
            TPSA_JumpObject jpObj = hit.transform.GetComponent<TPSA_JumpObject>();

            if (jpObj == null)
            {
                return false;
            }

            string jump = System.Enum.GetName(typeof(TPSA_Jump.Type), jpObj.JumpType);

            jpObj = null;
            if (jump.Length > 1)
            {
                Transform otherObjectTransform = hit.transform;
                float oHeight = otherObjectTransform.lossyScale.y;
                float oHalfHeight = oHeight / 2;
                // Example: player and obstacle both with lossyScale.y 1 give jumpHeight equal to
                // the current y. JumpOver then adds 1.0, StepUp adds 0.2, and JumpWall adds 4.6.
                jumpHeight = midPointHeight - oHalfHeight;
                jumpHeight = PTransform.position.y + jumpHeight;
                jumpType = jump;

                bool middleBlocked = Physics.Raycast(pMiddle, PTransform.forward, out _, obstacleDistanceCheck);
                
                // JumpOver and StepUp need the middle ray clear, meaning a low obstacle. JumpWall
                // needs the middle blocked and the top clear. Any other case returns false.
                if (!middleBlocked && jumpType == "JumpOver")
                {
                    jumpHeight += 1.0f;
                    PTransform.forward = -hit.normal;
                    return true;
                }
                if (!middleBlocked && jumpType == "StepUp")
                {
                    jumpHeight += 0.2f;
                    PTransform.forward = -hit.normal;
                    return true;
                }

                bool topBlocked = Physics.Raycast(pTop, PTransform.forward, out _, obstacleDistanceCheck);
                if (!topBlocked && middleBlocked && jumpType == "JumpWall")
                {
                    jumpHeight += 4.6f;
                    PTransform.forward = -hit.normal;
                    return true;
                }
            }
        }

        return false;
    }

    private void WaitStepOver()
    {
        // Runs every frame of the Jump state: it lifts the body, sets startedJump and
        // isPassingOver, clears the jump bool, and lets StepOverEnd handle the collider.
        if (this.currentStateInfoTag(0) == JumpHashTag)
        {
            ApplyJumpHeight();
            if (!startedJump)
            {
                if (jumpType == "StepUp" || jumpType == "JumpWall")
                {
                    float t = this.currentAnimationTime(0);
                    if (t > 0.0f)
                    {
                        startedJump = true;
                    }
                }
                else
                {
                    startedJump = true;
                }

            }
            isPassingOver = true;

            //Clear jump type
            PAnimator.SetBool(jumpType, false);

            StepOverEnd();
        }
    }

    private void ApplyJumpHeight()
    {
        float h = jumpHeight;

        float t = currentAnimationTime(0);
        // Lifts only between 0 and 0.1 normalized time. Example: from y 0 toward 1, the first
        // frame reaches 0.09, or 0.02 for JumpWall.
        if (t > 0.0f && t < 0.1f)
        {
            Vector3 np = new Vector3(PTransform.position.x, h, PTransform.position.z);
            if (jumpType == "JumpWall")
            {
                PTransform.position = Vector3.Lerp(PTransform.position, np, 0.02f);
            }
            else
            {
                PTransform.position = Vector3.Lerp(PTransform.position, np, 0.09f);
            }
        }
    }

    private void StepOverEnd()
    {
        if (this.currentStateInfoTag(0) == JumpHashTag)
        {
            float t = this.currentAnimationTime(0);
            print(t);
            // Before 0.3 the aim is suspended and the capsule shrinks so it can pass the obstacle.
            // At 0.6 or later both are restored and rotation resumes.
            if (t > 0.0f && t < 0.3f)
            {
                if (IsAimed)
                {
                    IsAimed = false;
                    isAimedbefore = true;
                }
                PCollider.height = 0.15f;
            }
            if (t >= 0.6f)
            {
                if (isPassingOver)
                {
                    isPassingOver = false;
                }
                if (isAimedbefore)
                {
                    IsAimed = true;
                    isAimedbefore = false;
                }
                PCollider.height = oldColliderHeight;
                processCharRotation = true;
            }
        }
    }

    /// <summary>
    /// Ignored while a pickup is running. A null argument leaves the current target unchanged.
    /// </summary>
    public void SetPickObject(TPSA_PickObject obj)
    {
        if (isPickingObject)
        {
            return;
        }
        
        if (obj != null)
        {
            objectToPickup = obj;
        }
    }

    private void PickObject()
    {
        if (!CanPickup)
        {
            return;
        }
        string pickPos = "Down";

        if (objectToPickup != null)
        {
            // The name of the object's PickPosition member is appended to Pick to form the
            // Animator bool that starts the matching pick animation.
            pickPos = System.Enum.GetName(typeof(TPSA_PickPosition.Position), objectToPickup.PickPosition);
            if (!PAnimator.GetBool("Pick" + pickPos))
            {
                PAnimator.SetBool("Pick" + pickPos, true);
            }
        }
    }

    private void WaitPickObject()
    {
        // While layer 0 is in the PickObject state, all three pick bools are cleared and PickUpEnd
        // is checked on every frame.
        if (this.currentStateInfoTag(0) == PickObjectHashTag)
        {
            isPickingObject = true;
            PAnimator.SetBool("PickDown", false);
            PAnimator.SetBool("PickMiddle", false);
            PAnimator.SetBool("PickUp", false);
            PickUpEnd();
        }
        else if (isPickingObject)
        {
            isPickingObject = false;
        }
    }

    private void PickUpEnd()
    {
        // The item is granted once the pick animation passes 0.42. Clearing objectToPickup
        // afterwards stops later frames from granting it again.
        if (this.currentStateInfoTag(0) == PickObjectHashTag && this.currentAnimationTime(0) > 0.42f)
        {
            //Show message
            if (objectToPickup != null && objectToPickup.ShowPickupMessage)
            {
                TPSA_PlayerGUI.Instance.ShowPickupObject(objectToPickup.Texture, objectToPickup.Name);
            }
            if (objectToPickup != null && objectToPickup.Type == TPSA_Object.Type.Weapon)
            {
                // A weapon pickup swaps the active weapon, adds it to the inventory, hides the
                // object named PickItem, shows the attack and aim buttons, and destroys the
                // pickup.
                PWController.DeactivateAllWeapons();
                PWController.PickUpWeapon(objectToPickup.Id);
                PInventory.AddWeapon(objectToPickup.Id, objectToPickup.Description, objectToPickup.Texture, objectToPickup.Name);
                GameObject.Find("PickItem").SetActive(false);
                objectToPickup.GetComponent<TPSA_PickObject>().attackBtn.SetActive(true);
                PWController.aimBtn.SetActive(true);
                Destroy(objectToPickup.gameObject);
            }
            else if (objectToPickup != null)
            {
                if (objectToPickup.Type == TPSA_Object.Type.BulletBox)
                {                   
                    // A bullet box goes into the inventory under the id of the weapon matching its
                    // BulletType, only if such a weapon is found. The pickup is destroyed either
                    // way.
                    TPSA_WeaponConfig wc = PWController.SelectWeaponByType(objectToPickup.BulletType);
                    if (wc != null)
                    {
                        PInventory.AddItem(objectToPickup.Name, wc.WeaponId, TPSA_Object.Type.BulletBox, objectToPickup.Description, objectToPickup.Quantity, objectToPickup.Texture, true);
                        wc = null;
                    }                  
                }
                else
                {
                    PInventory.AddItem(objectToPickup.Name, objectToPickup.Id, objectToPickup.Type, objectToPickup.Description, objectToPickup.Quantity, objectToPickup.Texture, true);
                }
                Destroy(objectToPickup.gameObject);
            }
            CanPickup = false;
            objectToPickup = null;
        }
    }

    /// <summary>
    /// Healing needs Health below MaxHealth, no heal already running, and a bandage with a positive
    /// quantity. It only sets IsHealing, which HandleInput sends to the Heal bool.
    /// </summary>
    public void Heal()
    {
        if (Health >= MaxHealth)
        {
            return;
        }
        if (wasHealing)
        {
            return;
        }

        TPSA_InventoryItem bandage = PInventory.GetInventoryItemByType(TPSA_Object.Type.Bandage, 0);
        if (bandage == null || bandage.Qtd <= 0)
        {
            return;
        }
        wasHealing = true;
        IsHealing = true;
    }
    private void WaitHeal()
    {
        // IsHealing clears as soon as layer 2 enters Heal. Past 0.53 one bandage is used, and
        // wasHealing then clears so later frames of the same state do not use another.
        if (this.currentStateInfoTag(2) == HealHashTag)
        {
            IsHealing = false;
            float t = this.currentAnimationTime(2);
            if (t > 0.53f)
            {
                if (wasHealing)
                {
                    UseBandage();
                }
                wasHealing = false;
            }
            else
            {
                wasHealing = true;
            }
        }
    }

    private void UseBandage()
    {
        TPSA_InventoryItem bandage = PInventory.GetInventoryItemByType(TPSA_Object.Type.Bandage, 0);
        if (bandage == null || bandage.Qtd <= 0)
        {
            return;
        }
        //Heal half of max health
        Health += (MaxHealth / 2);
        if (Health > MaxHealth)
        {
            Health = MaxHealth;
        }
        PInventory.UseItem(bandage.Name, bandage.Id, bandage.Type, -1);
    }

    private void WeaponCheck()
    {
        // While busy, the Animator Weapon integer is forced to 0. Otherwise it follows WeaponId,
        // written only on change.
        if (!canInteract() || this.currentStateInfoTag(0) == RollHashTag || this.currentStateInfoTag(0) == SlideHashTag || IsReloading || IsPushing)
        {
            PAnimator.SetInteger("Weapon", 0);
        }
        else if (PAnimator.GetInteger("Weapon") != WeaponId)
        {
            PAnimator.SetInteger("Weapon", WeaponId);
        }

        // Holding, which feeds the left arm IK in Update, needs an idle and grounded state plus a
        // selected weapon with a LeftHandIK target.
        if (WeaponId > 0 && this.currentStateInfoTag(1) != NoWeaponHashTag && !isPickingObject && !isPassingOver && !wasFalling && !IsReloading && !IsPushing && IsGrounded && !wasHealing && this.currentStateInfoTag(2) != HealHashTag && !RollingStarted && this.currentStateInfoTag(0) != RollHashTag && this.currentStateInfoTag(0) != SlideHashTag)
        {
            if (PWController.CurrentSelectedWeapon != null&& PWController.CurrentSelectedWeapon.LeftHandIK != null)
            {
                IsHoldingWeapon = true;
            }
            else
            {
                IsHoldingWeapon = false;
            }
        }
        else
        {
            IsHoldingWeapon = false;
        }   
        
        if (PAnimator.GetBool("CantAim") != PWController.ReachMinimumDistance)
        {
            PAnimator.SetBool("CantAim", PWController.ReachMinimumDistance);
        }
    }

    /// <summary>
    /// Shared gate for starting actions: alive, grounded, and not picking, stepping over, falling,
    /// healing, sliding or reloading.
    /// </summary>
    private bool canInteract()
    {
        if (IsDead)
        {
            return false;
        }
        if (isPickingObject || isPassingOver || wasFalling || !IsGrounded || wasHealing || IsHealing || isSliding || IsReloading)
        {
            return false;
        }
        if (this.currentStateInfoTag(0) == PickObjectHashTag || this.currentStateInfoTag(2) == HealHashTag)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Layer 0 is used for movement and action states, layer 1 for the NoWeapon check, and layer 2
    /// for reload and heal.
    /// </summary>
    private int currentStateInfoTag(int layer)
    {
        return PAnimator.GetCurrentAnimatorStateInfo(layer).tagHash;
    }

    /// <summary>
    /// normalizedTime counts loops, so 0.5 is halfway through the first play and values above 1
    /// mean the clip has looped.
    /// </summary>
    private float currentAnimationTime(int layer)
    {
        return PAnimator.GetCurrentAnimatorStateInfo(layer).normalizedTime;
    }

    /// <summary>
    /// Melee damage is applied only while attacking, or while layer 0 is in the Attack state and
    /// not in a transition.
    /// </summary>
    public void HitEnemyWithMelee(GameObject gm, RaycastHit hit)
    {
        if (IsAttacking || (this.currentStateInfoTag(0) == AttackHashTag && !PAnimator.IsInTransition(0)))
        {
            PWController.MeleeAttack(gm, hit);
        }
    }

    private void WaitHit()
    {
        // Taking a hit cancels heal, uncover, attack, cover and push, resets their Animator bools,
        // and restores rotation.
        if (this.currentStateInfoTag(0) == HitHashTag)
        {
            wasHealing = false;
            wasUncovering = false;
            IsAttacking = false;
            IsInCover = false;
            IsPushing = false;
            processCharRotation = true;
            PAnimator.SetBool("Grenade", false);
            PAnimator.SetBool("StartCover", false);
            PAnimator.SetBool("InCover", false);
            PAnimator.SetBool("GetHit", false);
        }
    }

    public void ReceiveDamage(TPSA_Damage dmg)
    {
        if (IsDead)
        {
            return;
        }

        // Further damage is ignored while the Hit state plays, as well as after death.
        if (this.currentStateInfoTag(0) == HitHashTag)
        {
            return;
        }

        if (Health > 0)
        {
            Health -= dmg.Damage;

            // While the current jump bool is set, damage is taken but no hit reaction is played.
            if (PAnimator.GetBool(jumpType))
            {
                return;
            }

            // The reversed ray direction in local space points toward the shooter. It gets 0.2 of
            // random jitter and is flattened. Example: a shot from straight ahead gives local z
            // near 1, so HitSide is 1, and one from behind gives -1.
            Vector3 dirHit = -dmg.ray.direction;

            dirHit = PTransform.InverseTransformDirection(dirHit);

            dirHit = dirHit + (Random.insideUnitSphere * 0.2f);
            dirHit.y = 0;
            dirHit = dirHit.normalized;
            float z = dirHit.z;
            int side = 1;
            if (z > 0)
            {
                side = 1;
            }
            else if (z < 0)
            {
                side = -1;
            }

            if (Health <= 0)
            {
                Die();
            }
            else
            {
                if (!PAnimator.GetBool("GetHit") && this.currentStateInfoTag(0) != HitHashTag)
                {
                    PAnimator.SetInteger("HitSide", side);
                    PAnimator.SetBool("GetHit", true);
                }
            }
        }
        else
        {
            Die();
        }
    }

    
    /// <summary>
    /// Runs once. It calls Dead on the component of type Health, which is a separate thing from the
    /// Health float field.
    /// </summary>
    void Die()
    {
        if (!IsDead)
        {
            IsDead = true;
            this.GetComponent<Health>().Dead();
        }
    }

    /// <summary>
    /// Deactivates the GameObject of each direct child of the player.
    /// </summary>
    private void DisableAllChildObjects()
    {
        foreach (Transform child in PTransform)
        {
            if (child == PTransform)
            {
                continue;
            }
            child.gameObject.SetActive(false);
        }
    }
}
