/*
 * Keeps a ring of balls in a linked list and treats it as circular, with every neighbour lookup
 * wrapping from the last node to the first. Reposition lays the balls on a circle whose
 * circumference is the sum of their squared sizes, draws an optional ghost preview, and uses
 * FixRotation to hold a chosen center ball's angle steady when balls are inserted or removed.
 * AddBall, WillHitBall and RemoveExpect find the slot facing a fixed reference angle where a shot
 * lands. UpdateBalls runs removal animations each frame, deletes finished balls and calls
 * EraseBalls to mark new runs of three. Delegates report hits, adds, removals and ghost snapping.
 * InitCircle must run before any method that reads balls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Circle : MonoBehaviour
{
    public const float angleOffset = 0.0f;

    [SerializeField]
    private Ball ballPrefab;

    /// <summary>
    /// Ring order: the first node's arc starts at currentRotation, and each later node follows it
    /// clockwise.
    /// </summary>
    public LinkedList<Ball> balls;
    /// <summary>
    /// Preview ball created in Awake. It is active only while Reposition is given a ghost position.
    /// </summary>
    public Ball ghostBall;

    /// <summary>
    /// Scales the computed ring radius into the offset passed to UpdatePosition.
    /// </summary>
    public float distance = 50;
    /// <summary>
    /// Angle in degrees where the first ball's arc begins, after fixRotation has been subtracted
    /// and the result normalized.
    /// </summary>
    public float currentRotation = 0;
    /// <summary>
    /// The raw rotation the caller passed to the last Reposition. FixRotation compares against it
    /// to separate the caller's turning from shifts caused by layout changes.
    /// </summary>
    private float prevCircleRotation = 0;

    /// <summary>
    /// -1 means "not sampled yet". InitCircle and SetCenterBall reset it so the next FixRotation
    /// only records the angle.
    /// </summary>
    private float prevBallRotation = -1;
    /// <summary>
    /// Accumulated correction that Reposition subtracts from the requested rotation.
    /// </summary>
    private float fixRotation = 0;

    public delegate void OnHitDelegate(Ball ball);
    public OnHitDelegate onHitDelegate;

    public delegate void OnAddDelegate(Ball ball, int ballIndex);
    public OnAddDelegate onAddDelegate;

    /// <summary>
    /// Receives the number of removed balls, the balls themselves, a center point in screen
    /// coordinates, their screen positions, the chain count, and whether an item caused the
    /// removal.
    /// </summary>
    public delegate void OnRemoveDelegate(int n, Ball[] balls, Vector3 center, Vector3[] positions, int chainCount, bool removeByItem);
    public OnRemoveDelegate onRemoveDelegate;

    public delegate void OnSnappedDelegate();
    public OnSnappedDelegate onSnappedDelegate;

    /// <summary>
    /// When positive, Reposition jitters each ball's radius, and the jitter grows with this value.
    /// </summary>
    public int warning = 0;

    /// <summary>
    /// The reference ball whose on-screen angle FixRotation keeps constant.
    /// </summary>
    private Ball centerBall;

    private Transform circlePositionTrans;

    /// <summary>
    /// Slot index the ghost snapped to during the previous layout. -1 after the ghost is hidden, so
    /// the first snap after showing it raises no snapped event.
    /// </summary>
    private int prevGhostIndex = -1;

    /// <summary>
    /// Frame countdown. It is set to 3 on every frame with removal activity and decremented at the
    /// end of each UpdateBalls. The ShotOjama check passes only once it reads 0, which is the third
    /// quiet frame after the last activity.
    /// </summary>
    private int removingCount = 0;

    /// <summary>
    /// When true, UpdateBalls never calls ShotOjama.
    /// </summary>
    public bool rivalFlag = false;
    
    private enum Direction
    {
        Prev,
        Next,
    };

    /// <summary>
    /// True while any ball is removing, adding or growing. RemoveExpect clears all blink flags
    /// while this holds.
    /// </summary>
    public virtual bool isAnimationPlaying
    {
        get
        {
            foreach (Ball ball in balls)
            {
                if (ball.removing || ball.adding || ball.growing)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Owner passed to BallGenerator when Awake creates the ghost.
    /// </summary>
    public virtual BallGenerator.OWNER ballOwner
    {
        get
        {
            return BallGenerator.OWNER.PLAYER;
        }
    }

    protected Camera _circleCamera = null;
    /// <summary>
    /// Looked up by tag on first use and then cached. It converts ball world positions into the
    /// screen positions sent to onRemoveDelegate.
    /// </summary>
    public virtual Camera circleCamera
    {
        get
        {
            if (_circleCamera == null)
            {
                _circleCamera = GameObject.FindGameObjectWithTag("CircleCamera").camera;
            }
            return _circleCamera;
        }
    }

    /// <summary>
    /// Builds the hidden ghost as a child of this circle. Its inCircleId is -1 and isGhost is set,
    /// which marks it apart from ring balls.
    /// </summary>
    private void Awake()
    {
        ghostBall = BallGenerator.GenerateBall(0, ballOwner);
        ghostBall.gameObject.SetActive(false);
        ghostBall.transform.parent = this.transform;
        ghostBall.name = "Ghost";
        ghostBall.inCircleId = -1;
        ghostBall.isGhost = true;
        transform.position = new Vector3(0, 0, -2);
    }

    /// <summary>
    /// Replaces the whole ring with the given balls in order, reparents them and starts their
    /// growing animation. The first ball becomes the center ball.
    /// </summary>
    public void InitCircle(Ball[] balls)
    {
        this.balls = new LinkedList<Ball>();
        foreach (Ball ball in balls)
        {
            this.balls.AddLast(ball);
            ball.transform.parent = this.transform;
            ball.PlayGrowingAnimation();
        }

        // Resets rotation tracking so that FixRotation samples the new center ball instead of
        // comparing it with the old layout.
        prevBallRotation = -1f;
        fixRotation = 0;

        centerBall = this.balls.First.Value;
        Reposition(currentRotation);
    }

    /// <summary>
    /// Measures the center ball's angle under the raw rotation. Its expected angle is the previous
    /// one plus the caller's rotation change, and any extra is drift from inserts or removals,
    /// which is added to fixRotation. For example, with a previous ball angle of 40 and a rotation
    /// change from 10 to 15, inserting a ball whose arc is 20 before the center ball gives 65, so
    /// the drift is 20. currentRotation then becomes 15-20 and the ball stays at 45.
    /// </summary>
    private void FixRotation()
    {
        if (centerBall == null || centerBall.removed)
        {
            return;
        }

        // The first call after a reset has no baseline, so it only records the angle.
        if (prevBallRotation == -1)
        {
            prevBallRotation = GetBallRotation(centerBall);
            return;
        }

        float ballRotation = GetBallRotation(centerBall);

        float diffCircleRotation = currentRotation - prevCircleRotation;
        float diffBallRotation = ballRotation - (prevBallRotation + diffCircleRotation);
        fixRotation += diffBallRotation;

        prevBallRotation = GetBallRotation(centerBall);
    }

    public void SetCenterBall(Ball ball)
    {
        centerBall = ball;
        prevBallRotation = -1f;
    }

    /// <summary>
    /// Layout without a preview: hides the ghost and forgets its last slot, so the next ghost snap
    /// does not count as a slot change.
    /// </summary>
    public void Reposition(float rotation)
    {
        prevGhostIndex = -1;
        ghostBall.gameObject.SetActive(false);
        Reposition(rotation, null);
    }

    /// <summary>
    /// Each ball gets an arc of 360*size²/circumference degrees. The offset advances half an arc to
    /// the ball's middle, places the ball there, then advances the other half. For example, sizes
    /// 1, 1 and 2 give a circumference of 6 and half-arcs of 30, 30 and 60. From rotation 0, the
    /// middles fall at 30, 90 and 180, and the arcs total 360.
    /// </summary>
    public void Reposition(float rotation, Vector3? ghostPosition)
    {
        currentRotation = rotation;

        FixRotation();
        // FixRotation has to run while currentRotation still holds the raw value, because
        // GetBallRotation measures the center ball under currentRotation.
        currentRotation = rotation - fixRotation;

        currentRotation = Utility.NormalizeDegree(currentRotation);

        LinkedListNode<Ball> currentNode = this.balls.First;

        bool isGhost = ghostPosition.HasValue;

        float circumference = CalculateCircumference();

        float rotationOffset = currentRotation;

        float radius = CalculateRadius();

        float diffAngle = 0;

        // Only whether ghostPosition has a value affects the layout below. The snap point is the
        // fixed reference angle diffAngle.
        if (isGhost)
        {
            Vector3 pos = ghostPosition.Value;
            pos.z = 0;
            ghostPosition = pos;

            diffAngle = Quaternion.LookRotation(Vector3.up).eulerAngles.y - 90;
            diffAngle = Utility.NormalizeDegree(diffAngle);
            ghostBall.gameObject.SetActive(true);
        }

        bool find = false;

        for (int i = 0; i < this.balls.Count; i++)
        {
            float angle = 360 * Mathf.Pow(currentNode.Value.size, 2) / circumference / 2;
            rotationOffset += angle;

            float diff = Utility.CalculateDiffDegree(rotationOffset, diffAngle);
            // The ghost attaches to the first ball whose middle lies within half its own arc of
            // the reference angle. Later balls are not checked once find is set.
            if (isGhost && !find && Mathf.Abs(diff) <= angle)
            {
                // onSnappedDelegate fires only when the ghost moves from one real slot to a
                // different one and no ball is growing.
                if (prevGhostIndex != -1 && prevGhostIndex != i && !IsGrowing())
                {
                    if (onSnappedDelegate != null)
                        onSnappedDelegate();
                }

                float ghostRotationOffset = rotationOffset;
                // The sign of diff picks which edge of this ball's arc the ghost sits on: the
                // start edge (offset minus angle) or the end edge (offset plus angle).
                if (diff <= 0)
                {
                    ghostRotationOffset -= angle;
                }
                else
                {
                    ghostRotationOffset += angle;
                }

                // The ghost is drawn half a radius unit outside the ring.
                float ghostRadius = radius + 0.5f;
                Vector3 offset = Quaternion.Euler(0, 0, -ghostRotationOffset) * new Vector3(ghostRadius * distance, 0, 0);

                ghostBall.UpdatePosition(offset);

                find = true;
                prevGhostIndex = i;
            }

            float ballRadius = radius;

            if (warning > 0)
            {
                // PerlinNoise is sampled with the ball index as x and time as y, so each ball
                // wobbles independently. Centered around zero and scaled by 0.15*warning, the
                // wobble reaches about ±0.15 radius units when warning is 2.
                ballRadius += (Mathf.PerlinNoise(i, Time.time * 20f) - 0.5f) * (0.15f * warning);
            }

            Vector3 o = Quaternion.Euler(0, 0, -rotationOffset) * new Vector3(ballRadius * distance, 0, 0);

            currentNode.Value.UpdatePosition(o);

            // Names each ball after its current ring index. Inserts and removals rename the balls
            // on the next layout.
            currentNode.Value.name = i.ToString();

            rotationOffset += angle;

            currentNode = GetNextBallNode(currentNode);
        }

        // Stores the raw rotation, not the corrected one, so the next FixRotation compares one
        // caller input with the next.
        prevCircleRotation = rotation;
    }

    /// <summary>
    /// Repeats Reposition's arc walk and returns the middle angle of target under the current
    /// currentRotation. If target is not in the ring, no node matches and the result is 0.
    /// </summary>
    private float GetBallRotation(Ball target)
    {

        LinkedListNode<Ball> node = this.balls.Find(target);

        LinkedListNode<Ball> currentNode = this.balls.First;

        float circumference = CalculateCircumference();

        float rotationOffset = currentRotation;

        for (int i = 0; i < this.balls.Count; i++)
        {
            float angle = 360 * Mathf.Pow(currentNode.Value.size, 2) / circumference / 2;
            rotationOffset += angle;
            if (currentNode == node)
            {
                return Utility.NormalizeDegree(rotationOffset);
            }
            rotationOffset += angle;

            currentNode = GetNextBallNode(currentNode);
        }

        return 0;
    }

    /// <summary>
    /// Ids below Constants.ballTypes count as normal balls here and in CheckNeighborChain.
    /// </summary>
    public bool NormalBallContains()
    {
        foreach (Ball ball in balls)
        {
            if (ball.id < Constants.ballTypes)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike Reposition, this walks equal slots 360/circumference degrees wide, ignoring ball
    /// size. The shot goes before or after the first ball whose slot middle lies within half a slot
    /// of the reference angle. The index passed to onAddDelegate is the new ball's position. If no
    /// slot matches, the ball is reparented but not put in the list.
    /// </summary>
    public void AddBall(Vector3 ballPosition, Ball ball, bool isHardDrop)
    {
        LinkedListNode<Ball> currentNode = this.balls.First;

        float circumference = CalculateCircumference();
        float halfSlotAngle = 360 / circumference / 2;
        float rotationOffset = currentRotation;

        float diffAngle = Quaternion.LookRotation(Vector3.up).eulerAngles.y - 90;
        diffAngle = Utility.NormalizeDegree(diffAngle);

        ball.transform.parent = this.transform;

        // Captured before Reposition moves anything, so the adding animation starts where the shot
        // was.
        Vector3 worldPos = ball.transform.position;

        for (int i = 0; i < this.balls.Count; i++)
        {
            rotationOffset += halfSlotAngle;

            float diff = Utility.CalculateDiffDegree(rotationOffset, diffAngle);

            if (Mathf.Abs(diff) <= halfSlotAngle)
            {
                if (diff <= 0)
                {
                    this.balls.AddBefore(currentNode, ball);
                    if (onAddDelegate != null)
                        onAddDelegate(ball, i);
                }
                else
                {
                    this.balls.AddAfter(currentNode, ball);
                    if (onAddDelegate != null)
                        onAddDelegate(ball, i + 1);
                }

                break;
            }

            currentNode = GetNextBallNode(currentNode);
            rotationOffset += halfSlotAngle;
        }

        Reposition(currentRotation);

        // A hard drop skips the animation and leaves the ball at its laid-out position.
        if (isHardDrop)
        {
            return;
        }

        ball.PlayAddingAnimation(worldPos);
    }

    /// <summary>
    /// Inserts before the node at index. An index outside 0..Count-1 inserts nothing, though the
    /// ball is still reparented and animated. No layout is done here.
    /// </summary>
    public void AddBlockBall(int index, Ball ball)
    {
        LinkedListNode<Ball> currentNode = this.balls.First;

        for (int i = 0; i < this.balls.Count; i++)
        {
            if (i == index)
            {
                this.balls.AddBefore(currentNode, ball);
                break;
            }
            currentNode = GetNextBallNode(currentNode);
        }

        ball.transform.parent = this.transform;

        ball.PlayAddingAnimation(ball.transform.position);
    }

    /// <summary>
    /// Same insertion as AddBlockBall.
    /// </summary>
    public void AddBall(int index, Ball ball)
    {
        LinkedListNode<Ball> currentNode = this.balls.First;

        for (int i = 0; i < this.balls.Count; i++)
        {
            if (i == index)
            {
                this.balls.AddBefore(currentNode, ball);
                break;
            }
            currentNode = GetNextBallNode(currentNode);
        }

        ball.transform.parent = this.transform;

        ball.PlayAddingAnimation(ball.transform.position);
    }

    /// <summary>
    /// Makes up to 10 attempts to swap two roughly opposite balls. indexOne is drawn from
    /// 1..Count-1. indexTwo adds half the count plus -1 or 0, because the integer Random.Range
    /// excludes its maximum. With 8 balls and indexOne 3, indexTwo is 6 or 7. Every rejected pair
    /// uses up an attempt, and the first accepted swap ends the loop.
    /// </summary>
    public void SwapBall2()
    {
        if (balls.Count >= 5)
        {
            int swapCount = 10;
            while (swapCount > 0)
            {
                int indexOne = UnityEngine.Random.Range(1, balls.Count);

                int indexTwo = indexOne + balls.Count / 2 + UnityEngine.Random.Range(-1, 1);
                indexTwo %= balls.Count;

                if (indexOne == indexTwo)
                {
                    swapCount--;
                    continue;
                }

                LinkedListNode<Ball> nodeOne = GetBallNodeAt(indexOne);
                LinkedListNode<Ball> nodeTwo = GetBallNodeAt(indexTwo);

                if (nodeOne.Value.adding || nodeTwo.Value.adding)
                {
                    swapCount--;
                    continue;
                }

                // 中央のボールとは交換しない
                if (nodeOne.Value == centerBall || nodeTwo.Value == centerBall)
                {
                    swapCount--;
                    continue;
                }

                // Rejects a swap that would put either ball where it forms three equal normal ids
                // with its new neighbours.
                if (CheckNeighborChain(nodeOne, nodeTwo.Value.id) || CheckNeighborChain(nodeTwo, nodeOne.Value.id))
                {
                    swapCount--;
                    continue;
                }

                // Swaps the node values rather than the nodes, so list positions stay put and only
                // the balls change places.
                Ball tmp = nodeOne.Value;
                nodeOne.Value = nodeTwo.Value;
                nodeTwo.Value = tmp;

                // Each ball is given the other's current position before Reposition moves them to
                // their new slots.
                nodeOne.Value.PlaySwapAnimation(nodeTwo.Value.transform.position);
                nodeTwo.Value.PlaySwapAnimation(nodeOne.Value.transform.position);

                Reposition(currentRotation);

                break;
            }
        }
    }

    /// <summary>
    /// Starts any stopped touch particle and applies the rate to every ball on each call.
    /// </summary>
    public void EmitRotationParticle(float emissionRate)
    {
        foreach (Ball ball in balls)
        {
            if (!ball.touchParticle.isPlaying)
            {
                ball.touchParticle.Play();
            }
            ball.touchParticle.emissionRate = emissionRate;
        }
    }

    public void StopRotationParticle()
    {
        foreach (Ball ball in balls)
        {
            if (ball.touchParticle.isPlaying)
            {
                ball.touchParticle.Stop();
            }
        }
    }

    /// <summary>
    /// Reports whether putting id at node would make three equal normal ids in a row in any of
    /// three ways: with node in the middle, at the start going forward, or at the end going
    /// backward. Neighbours wrap around the ring.
    /// </summary>
    private bool CheckNeighborChain(LinkedListNode<Ball> node, int id)
    {
        LinkedListNode<Ball> nodeOne = GetNextBallNode(node);
        LinkedListNode<Ball> nodeTwo = GetPreviousBallNode(node);

        if (id < Constants.ballTypes && id == nodeOne.Value.id && id == nodeTwo.Value.id)
        {
            return true;
        }

        nodeOne = GetNextBallNode(node);
        nodeTwo = GetNextBallNode(nodeOne);

        if (id < Constants.ballTypes && id == nodeOne.Value.id && id == nodeTwo.Value.id)
        {
            return true;
        }

        nodeOne = GetPreviousBallNode(node);
        nodeTwo = GetPreviousBallNode(nodeOne);

        if (id < Constants.ballTypes && id == nodeOne.Value.id && id == nodeTwo.Value.id)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the same equal-slot walk as AddBall and returns the ball at the matching slot. If
    /// nothing matches, currentNode has wrapped back to First after Count steps, so the first ball
    /// is returned.
    /// </summary>
    public Ball WillHitBall(Vector3 ballPosition)
    {
        LinkedListNode<Ball> currentNode = this.balls.First;

        float circumference = CalculateCircumference();
        float halfSlotAngle = 360 / circumference / 2;
        float rotationOffset = currentRotation;

        float diffAngle = Quaternion.LookRotation(Vector3.up).eulerAngles.y - 90;
        diffAngle = Utility.NormalizeDegree(diffAngle);

        for (int i = 0; i < this.balls.Count; i++)
        {
            rotationOffset += halfSlotAngle;

            float diff = Utility.CalculateDiffDegree(rotationOffset, diffAngle);

            if (Mathf.Abs(diff) <= halfSlotAngle)
            {
                break;
            }

            currentNode = GetNextBallNode(currentNode);
            rotationOffset += halfSlotAngle;
        }

        return currentNode.Value;
    }

    /// <summary>
    /// Marks every ball with this id for removal by item with chain count 1. The center is
    /// recomputed each time a run of matching balls ends, so the reported center is the last run in
    /// list order. A run that wraps from the last node to the first counts as two runs.
    /// </summary>
    public void RemoveId(int id)
    {
        List<Vector3> worldPositions = new List<Vector3>();
        List<Vector3> screenPositions = new List<Vector3>();

        List<Ball> removedBalls = new List<Ball>();

        Vector3 center = Vector3.zero;

        foreach (Ball ball in balls)
        {
            if (ball.id == id)
            {
                ball.removing = true;
                ball.removeByItem = true;
                ball.chainCount = 1;
                removedBalls.Add(ball);

                worldPositions.Add(ball.transform.position);
                screenPositions.Add(circleCamera.WorldToScreenPoint(ball.transform.position));
            }
            else
            {
                if (worldPositions.Count > 0)
                {
                    center = CalculateCenterPosition(worldPositions.ToArray());
                    worldPositions.Clear();
                }
            }
        }

        // Covers a run that reaches the last node, because the loop's else branch never follows
        // it.
        if (worldPositions.Count > 0)
        {
            center = CalculateCenterPosition(worldPositions.ToArray());
        }

        if (onRemoveDelegate != null && removedBalls.Count > 0)
            onRemoveDelegate(removedBalls.Count, removedBalls.ToArray(), center, screenPositions.ToArray(), 1, true);
    }

    /// <summary>
    /// Only flags the balls. UpdateBalls finishes their removal, and no remove delegate is raised
    /// here.
    /// </summary>
    public void RemoveAllBlocks()
    {
        foreach (Ball ball in balls)
        {
            if (ball.id == Constants.blockBallId)
            {
                ball.removing = true;
            }
        }
    }

    /// <summary>
    /// Wraps from the last node to First. Every ring walk depends on this.
    /// </summary>
    protected LinkedListNode<Ball> GetNextBallNode(LinkedListNode<Ball> node)
    {
        LinkedListNode<Ball> nextNode = node.Next;
        if (nextNode == null)
        {
            nextNode = this.balls.First;
        }

        return nextNode;
    }

    /// <summary>
    /// Wraps from First to the last node.
    /// </summary>
    protected LinkedListNode<Ball> GetPreviousBallNode(LinkedListNode<Ball> node)
    {
        LinkedListNode<Ball> prevNode = node.Previous;
        if (prevNode == null)
        {
            prevNode = balls.Last;
        }

        return prevNode;
    }

    /// <summary>
    /// Linear search without wrapping. Returns -1 when the ball is absent.
    /// </summary>
    public int IndexOfBall(Ball ball)
    {
        int index = 0;

        LinkedListNode<Ball> currentNode = this.balls.First;

        while (currentNode != null)
        {
            if (ball == currentNode.Value)
            {
                return index;
            }
            currentNode = currentNode.Next;
            index++;
        }

        return -1;
    }

    /// <summary>
    /// Returns null for any index outside 0..Count-1, negatives included.
    /// </summary>
    public Ball GetBallAt(int index)
    {
        LinkedListNode<Ball> currentNode = this.balls.First;

        for (int i = 0; i < this.balls.Count; i++)
        {
            if (i == index)
            {
                return currentNode.Value;
            }
            currentNode = GetNextBallNode(currentNode);
        }

        return null;
    }

    public LinkedListNode<Ball> GetBallNodeAt(int index)
    {
        LinkedListNode<Ball> currentNode = this.balls.First;

        for (int i = 0; i < this.balls.Count; i++)
        {
            if (i == index)
            {
                return currentNode;
            }
            currentNode = GetNextBallNode(currentNode);
        }

        return null;
    }

    /// <summary>
    /// Called once per frame. It advances removal animations, destroys balls whose animation has
    /// finished, then looks for follow-up matches.
    /// </summary>
    public void UpdateBalls()
    {
        bool removedAny = false;
        int count = this.balls.Count;
        LinkedListNode<Ball> currentNode = this.balls.First;

        int maxChain = 0;
        bool burstParticle = false;
        bool removeByitem = false;

        bool removingNow = false;
        bool removing = false;

        for (int i = 0; i < count; i++)
        {
            Ball ball = currentNode.Value;
            // The next node is taken before a possible Remove, which unlinks the current node.
            // count is fixed at the start so each original node is visited once even as the list
            // shrinks.
            LinkedListNode<Ball> nextNode = GetNextBallNode(currentNode);
            if (ball.removing)
            {
                removing = true;
                removingCount = 3;
                ball.UpdateRemovingAnimation(Time.deltaTime);
                if (!ball.removing)
                {
                    removedAny = true;
                    if (maxChain < ball.chainCount)
                    {
                        maxChain = ball.chainCount;
                        burstParticle = true;
                    }

                    if (ball.removeByItem)
                    {
                        removeByitem = true;
                    }

                    this.balls.Remove(currentNode);
                    ball.removed = true;
                    Destroy(ball.gameObject);
                }
            }

            currentNode = nextNode;
        }

        if (removedAny)
        {
            foreach (Ball ball in balls)
            {
                if (ball.removing)
                {
                    removingCount = 3;
                    removingNow = true;
                    break;
                }
            }

            // A new search runs only after every pending removal has finished. It passes maxChain
            // so that new matches get the next chain number. For example, balls finishing with
            // chain 1 make EraseBalls mark fresh runs with chain 2.
            if (!removingNow)
            {
                removingNow = EraseBalls(maxChain, removeByitem);
                if (removingNow)
                {
                    removingCount = 3;
                }
            }
        }

        // ShotOjama is called on every frame that meets all of these conditions, not once.
        if (App.GameControl.IsMultiPlaying && !rivalFlag && !burstParticle && !removingNow && !removedAny && !removing && removingCount <= 0)
        {
            if (BattleManager.GetInstance().blockManager != null)
            {
                BattleManager.GetInstance().blockManager.ShotOjama();
            }
        }

        if (removingCount > 0)
        {
            removingCount--;
        }
    }

    /// <summary>
    /// Walks each ball once from First, skipping balls already removing and block balls. A blast
    /// ball marks itself and its non-removing neighbours. Any other ball that starts three equal
    /// ids marks the whole run forward from it, plus a block ball directly before or after the run.
    /// Marked balls get chainCount+1, the center of the last marked group is reported, and the
    /// return value tells whether anything was marked.
    /// </summary>
    public bool EraseBalls(int chainCount, bool removeByItem)
    {
        List<Vector3> screenPositions = new List<Vector3>();
        List<Ball> removedBalls = new List<Ball>();

        bool removingNow = false;

        LinkedListNode<Ball> currentNode = this.balls.First;

        Vector3 center = Vector3.zero;

        for (int i = 0; i < this.balls.Count; i++)
        {
            if (currentNode.Value.removing)
            {
                currentNode = GetNextBallNode(currentNode);
                continue;
            }

            if (currentNode.Value.id == Constants.blockBallId)
            {
                currentNode = GetNextBallNode(currentNode);
                continue;
            }

            if (currentNode.Value.id == Constants.blastBallId)
            {
                LinkedListNode<Ball> prevNode = GetPreviousBallNode(currentNode);
                LinkedListNode<Ball> nextNode = GetNextBallNode(currentNode);

                int first = removedBalls.Count;
                // With a single ball both neighbours are the ball itself. The comparison
                // stops it being added twice.
                if (prevNode != currentNode && !prevNode.Value.removing)
                {
                    removedBalls.Add(prevNode.Value);
                }
                removedBalls.Add(currentNode.Value);
                if (nextNode != currentNode && !nextNode.Value.removing)
                {
                    removedBalls.Add(nextNode.Value);
                }

                List<Vector3> tmpPositions = new List<Vector3>();
                foreach (Ball ball in removedBalls.GetRange(first, removedBalls.Count - first))
                {
                    removingNow = true;
                    ball.removing = true;
                    ball.removeByItem = removeByItem;
                    ball.chainCount = chainCount + 1;

                    tmpPositions.Add(ball.transform.position);

                    Vector3 screenPosition = circleCamera.WorldToScreenPoint(ball.transform.position);
                    screenPositions.Add(screenPosition);
                }

                center = CalculateCenterPosition(tmpPositions.ToArray());
            }
            else
            {
                if (balls.Count < 3)
                {
                    currentNode = GetNextBallNode(currentNode);
                    continue;
                }

                LinkedListNode<Ball> nextNode1 = GetNextBallNode(currentNode);
                LinkedListNode<Ball> nextNode2 = GetNextBallNode(nextNode1);

                if (currentNode.Value.id == nextNode1.Value.id && nextNode1.Value.id == nextNode2.Value.id)
                {
                    LinkedListNode<Ball> tmpCurrentNode = currentNode;
                    Ball[] blockBalls = new Ball[2];
                    blockBalls[0] = GetPreviousBallNode(tmpCurrentNode).Value;
                    List<Vector3> tmpPositions = new List<Vector3>();
                    // The bound of Count stops a ring where every ball has the same id after each
                    // ball has been marked once.
                    for (int j = 0; j < this.balls.Count; j++)
                    {
                        if (tmpCurrentNode.Value.id == currentNode.Value.id && (j == 0 || !tmpCurrentNode.Value.removing))
                        {
                            removingNow = true;
                            tmpCurrentNode.Value.removing = true;
                            tmpCurrentNode.Value.removeByItem = removeByItem;
                            tmpCurrentNode.Value.chainCount = chainCount + 1;

                            tmpPositions.Add(tmpCurrentNode.Value.transform.position);

                            Vector3 screenPosition = circleCamera.WorldToScreenPoint(tmpCurrentNode.Value.transform.position);
                            screenPositions.Add(screenPosition);
                            removedBalls.Add(tmpCurrentNode.Value);

                            tmpCurrentNode = GetNextBallNode(tmpCurrentNode);
                        }
                        else
                        {
                            center = CalculateCenterPosition(tmpPositions.ToArray());
                            tmpPositions.Clear();
                            break;
                        }
                    }

                    if (tmpPositions.Count > 0)
                    {
                        center = CalculateCenterPosition(tmpPositions.ToArray());
                        tmpPositions.Clear();
                    }

                    // tmpCurrentNode now points at the first ball past the run, so blockBalls
                    // holds the run's two outside neighbours.
                    blockBalls[1] = tmpCurrentNode.Value;

                    foreach (Ball ball in blockBalls)
                    {
                        if (ball.id == Constants.blockBallId)
                        {
                            removingNow = true;
                            ball.removing = true;
                            ball.removeByItem = removeByItem;

                            Vector3 screenPosition = circleCamera.WorldToScreenPoint(ball.transform.position);
                            screenPositions.Add(screenPosition);
                            removedBalls.Add(ball);
                        }
                    }
                }
            }

            currentNode = GetNextBallNode(currentNode);
        }

        if (onRemoveDelegate != null && removedBalls.Count > 0)
            onRemoveDelegate(removedBalls.Count, removedBalls.ToArray(), center, screenPositions.ToArray(), chainCount + 1, removeByItem);

        return removingNow;
    }

    /// <summary>
    /// Sets removeBlink on the balls the pending shot would clear. An item shot blinks every ball
    /// sharing the hit ball's id. Otherwise it checks, in order, three cases for two matching
    /// balls: on both sides of the landing point, both before it, or both after it. The first case
    /// that holds picks the pair to blink.
    /// </summary>
    public void RemoveExpect(Ball willShoot)
    {
        if (isAnimationPlaying || willShoot == null)
        {
            foreach (Ball ball in balls)
            {
                ball.removeBlink = false;
            }
            return;
        }

        Ball target = WillHitBall(willShoot.transform.position);
        LinkedListNode<Ball> willHitNode = this.balls.Find(target);
        if (willShoot.isItem)
        {
            foreach (Ball ball in balls)
            {
                if (ball.id == target.id)
                {
                    ball.removeBlink = true;
                }
                else
                {
                    ball.removeBlink = false;
                }
            }
            return;
        }

        Ball tmpBall1;
        Ball tmpBall2;
        Ball tmpBall3;
        Ball tmpBall4;

        // Which side of the ring the hit ball is on decides whether the shot lands after or before
        // it. tmpBall1 and tmpBall3 are the two balls around the landing point in either case.
        if (target.transform.position.x > 0)
        {
            tmpBall1 = willHitNode.Value;
            tmpBall2 = GetNextBallNode(willHitNode).Value;
            tmpBall3 = GetPreviousBallNode(willHitNode).Value;
            tmpBall4 = GetPreviousBallNode(GetPreviousBallNode(willHitNode)).Value;
        }
        else
        {
            tmpBall1 = GetNextBallNode(willHitNode).Value;
            tmpBall2 = GetNextBallNode(GetNextBallNode(willHitNode)).Value;
            tmpBall3 = willHitNode.Value;
            tmpBall4 = GetPreviousBallNode(willHitNode).Value;
        }

        LinkedListNode<Ball> prevNode = null;
        bool find = false;

        // && binds tighter than ||, so a blast shot always takes this branch.
        if (willShoot.id == tmpBall3.id && willShoot.id == tmpBall1.id || willShoot.id == Constants.blastBallId)
        {
            tmpBall3.removeBlink = true;
            tmpBall1.removeBlink = true;
            prevNode = GetNextBallNode(balls.Find(tmpBall1));
            find = true;
        }
        else if (willShoot.id == tmpBall3.id && willShoot.id == tmpBall4.id)
        {
            tmpBall3.removeBlink = true;
            tmpBall4.removeBlink = true;
            prevNode = GetNextBallNode(balls.Find(tmpBall3));
            find = true;
        }
        else if (willShoot.id == tmpBall1.id && willShoot.id == tmpBall2.id)
        {
            tmpBall1.removeBlink = true;
            tmpBall2.removeBlink = true;
            prevNode = GetNextBallNode(balls.Find(tmpBall2));
            find = true;
        }

        // Starting just past the later ball of the marked pair, clearing Count-2 balls visits
        // every ball except that pair. Exactly the two marked balls stay flagged.
        if (find)
        {
            for (int i = 0; i < this.balls.Count - 2; i++)
            {
                prevNode.Value.removeBlink = false;
                prevNode = GetNextBallNode(prevNode);
            }
        }
        else
        {
            foreach (Ball ball in balls)
            {
                ball.removeBlink = false;
            }
        }
    }

    /// <summary>
    /// Each ball handles its own destruction, and the list is emptied afterwards.
    /// </summary>
    public void Burst()
    {
        foreach (Ball ball in balls)
        {
            ball.BurstAndDestroy();
        }

        balls.Clear();
    }

    public void Shake()
    {
        foreach (Ball ball in balls)
        {
            ball.shaking = true;
        }
    }

    public void StopShake()
    {
        foreach (Ball ball in balls)
        {
            ball.shaking = false;
        }
    }

    /// <summary>
    /// Picks middle entries rather than averaging all positions, and returns a screen point. An odd
    /// count uses the middle entry. An even count averages entries (n-1)/2 and the one before, so 4
    /// positions average indices 1 and 0, and 2 positions average 0 and 1.
    /// </summary>
    private Vector3 CalculateCenterPosition(Vector3[] positions)
    {
        Vector3 center = Vector3.zero;

        if (positions.Length % 2 == 0)
        {
            int half = (positions.Length - 1) / 2;
            int half2 = (positions.Length - 1) / 2 - 1;
            if (positions.Length <= 2)
            {
                half = 0;
                half2 = 1;
            }

            Vector3 selected1 = positions[half];
            Vector3 selected2 = positions[half2];

            center = (selected1 + selected2) / 2;
            center = circleCamera.WorldToScreenPoint(center);
        }
        else
        {
            int half = (positions.Length - 1) / 2;

            center = positions[half];
            center = circleCamera.WorldToScreenPoint(center);
        }

        return center;
    }

    /// <summary>
    /// id indexes Constants.ballSpriteNames directly. The ghost is tinted white at ghostAlpha.
    /// </summary>
    public void SetGhost(int id)
    {
        string spriteName = Constants.ballSpriteNames[id];
        ghostBall.Init(id, spriteName);
        Color color = Color.white;
        color.a = Constants.ghostAlpha;
        ghostBall.color = color;
    }

    /// <summary>
    /// Ids in ring order starting from First.
    /// </summary>
    public int[] GetBallIds()
    {
        return balls.Select(b => b.id).ToArray();
    }

    /// <summary>
    /// Radius of a circle whose circumference is the summed squared sizes. For example, 6 gives
    /// about 0.955, which Reposition then multiplies by distance.
    /// </summary>
    public float CalculateRadius()
    {
        float circumference = CalculateCircumference();
        
        return circumference / Mathf.PI / 2;
    }

    /// <summary>
    /// Each ball contributes size², not its diameter. Sizes 1, 1 and 2 give 6, and an empty ring
    /// gives 0.
    /// </summary>
    protected float CalculateCircumference()
    {
        float circumference = 0;

        foreach (Ball ball in balls)
        {
            circumference += Mathf.Pow(ball.size, 2);
        }

        return circumference;
    }

    /// <summary>
    /// Reposition checks this to suppress snapped events while balls are still growing in.
    /// </summary>
    private bool IsGrowing()
    {
        foreach (Ball ball in balls)
        {
            if (ball.growing)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Logs the hit and forwards it to onHitDelegate when one is set.
    /// </summary>
    public void OnHit(Ball ball)
    {
        Debug.Log("Circle On Hit");
        if (onHitDelegate != null)
        {
            onHitDelegate(ball);
        }
    }
}
