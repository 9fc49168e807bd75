using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls a series of vehicles moving along a spline on the overworld train rail network.
/// </summary>
public class OverworldTrain : MonoBehaviour
{
    /// <summary>
    /// Data needed to resume the train's progress upon a page refresh
    /// </summary>
    public class SavedTrainData
    {
        /// <summary>
        /// -1 marks an unset node ID. IsValid() needs both IDs set, so a half-filled record is
        /// never used to restore the train.
        /// </summary>
        private int targetNode = -1; // Save data
        private int fromNode = -1; // Save data

        public SavedTrainData() { }

        public Node TargetNode { get { return OverworldLogic.Instance.NodeMap.GetNodeFromID(targetNode); } }
        public Node FromNode { get { return OverworldLogic.Instance.NodeMap.GetNodeFromID(fromNode); } }

        public void Save(Node _target, Node _from) {
            targetNode = OverworldLogic.Instance.NodeMap.GetNodeID(_target);
            fromNode = OverworldLogic.Instance.NodeMap.GetNodeID(_from);

            // Registering this instance as the game-wide save lets a later ResetFromSave on a
            // fresh instance read these IDs back.
            GameStateManager.Instance.SavedTrainData = this;
        }

        /// <summary>
        /// With no game-wide save, both IDs stay -1 and IsValid() returns false, so Awake and Start
        /// fall back to the default nodes.
        /// </summary>
        public void ResetFromSave() {
            if (GameStateManager.Instance.SavedTrainData != null) {
                targetNode = OverworldLogic.Instance.NodeMap.GetNodeID(GameStateManager.Instance.SavedTrainData.TargetNode);
                fromNode = OverworldLogic.Instance.NodeMap.GetNodeID(GameStateManager.Instance.SavedTrainData.FromNode);
            }
        }

        public bool IsValid() {
            return targetNode != -1 && fromNode != -1;
        }
    }

    #region Inspector variables
    [SerializeField]
    private float trainSpeed = 1f;
    [SerializeField]
    private float segmentSeparation = 1f;
    [SerializeField]
    private NodeSplinePath trainPath;
    [SerializeField]
    private List<TrainSegment> segments;
    [SerializeField]
    private Node defaultTarget;
    [SerializeField]
    private Node defaultFrom;
    #endregion

    #region Private variables
    private TrainSegment leader;
    private Spline trainSpline;
    private bool stopped = false;
    private SavedTrainData savedTrainData;
    #endregion

    public TrainSegment Leader { get { return leader; } }
    /// <summary>
    /// The train is currently travelling if there is anywhere for it to be heading
    /// </summary>
    public bool Travelling { get { return NodeList.Count > 0; } }
    /// <summary>
    /// The final destination the train has been set to head to
    /// </summary>
    public Node Target { get; private set; }

    public List<NodeSplinePath.NodePathData> NodeList;
    public bool Stopped { get { return stopped; } }

    private void Awake() {
        NodeList = new List<NodeSplinePath.NodePathData>();

        // The first segment is the leader, so the inspector list must hold at least one segment.
        leader = segments[0];
        trainSpline = trainPath.GetComponent<Spline>();

        // Each segment follows the one in front of it. Index 0 has no predecessor and is left
        // without a follow target.
        for (int i = segments.Count - 1; i >= 0; --i) {
            if (segments.IsValidIndex(i - 1)) {
                segments[i].SetFollowSegment(segments[i - 1], segmentSeparation);
            }
        }

        savedTrainData = new SavedTrainData();
        // This has to run in Awake so that Start can already rely on IsValid() and the restored
        // nodes.
        savedTrainData.ResetFromSave();
        if (savedTrainData.IsValid()) {
            leader.transform.position = savedTrainData.FromNode.transform.position;
        }
        else {
            leader.transform.position = defaultFrom.transform.position;
        }
    }

    void Start() {
        if (savedTrainData.IsValid()) { // We had a previous page refresh, go back to where we were going
            OverworldLogic.SetTrainDestination(savedTrainData.TargetNode);
            leader.SetDistance(1f);
        }
        else if (defaultTarget) {
            OverworldLogic.SetTrainDestination(defaultTarget);
            leader.SetDistance(0.2f);
        }
    }

    private void OnDisable() {
        CleanupAudio();
    }

    private void OnDestroy() {
        CleanupAudio();
    }

    private void CleanupAudio() {
        // Guarded so that teardown does not touch the audio controller when no instance exists.
        if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist()) {
            AudioController.Stop("Map_Train_Loop");
            AudioController.Stop("Map_Train_Leaving");
            AudioController.Stop("Map_Train_Arriving");
        }
    }

    /// <summary>
    /// Tell the train to start heading towards a particular node
    /// </summary>
    /// <param name="_dest"></param>
    public bool SetDestination(Node _dest) {
        // Only one route is allowed at a time. Callers get false and must retry after arrival.
        if (Travelling) { // The train is already going somewhere, block this request
            return false;
        }

        // Target is the last destination set, so asking for it again only fires the pass event and
        // builds no new path.
        if (Target == _dest) { // We're already here, simulate the "immediate" arrival for events that count on "arriving" at a node
            OverworldLogic.TrainPassedNode(_dest);
            return true;
        }

        // Find a path from the train's current position to the destination node
        Node start = OverworldLogic.Instance.NodeMap.GetClosestNode(leader.transform.position);
        float trainSplineLength = trainSpline.Length;
        trainPath.SetDestination(start, _dest);

        // Saved before moving, so a refresh mid-trip resumes from the start node toward _dest.
        savedTrainData.Save(_dest, start);

        Target = trainPath.TargetNode;

        // Check if the leader is facing the right direction towards the new path, flip if necessary
        Vector3 dirFromSpline;
        // Direction comes from the first two path nodes. With fewer than two, the leader's own
        // forward is used, the dot product is positive, and no flip happens.
        if (trainPath.NodeList.IsValidIndex(1)) {
            dirFromSpline = trainPath.NodeList[1].Node.transform.position - trainPath.NodeList[0].Node.transform.position;
        }
        else {
            dirFromSpline = leader.transform.forward;
        }
        if (Vector3.Dot(dirFromSpline, leader.transform.forward) < 0f) {
            FlipLeader();
        }

        // The bufferLenght is saying "end the path at this distance away from the previous node", check this value in traintSegment
        float normalizedBufferedDist = trainPath.BufferLength / trainSpline.Length;
        // Add an offset to the closest point and check towards the end of the spline since it's ok to "pop" backwards short distances
        // to cut over to a new path (which will be backwards) when we're at the very corner at a node's center
        // Use the starting distance we were at when entering into this path request
        float startingDist = trainSpline.GetClosestPointParam(leader.transform.position, 10, normalizedBufferedDist + 0.01f, 1f, 0.01f);
        leader.SetDistance(startingDist);

        // Save a copy so we can easily remove as we pass nodes, otherwise the trainPath object will have this list changed
        // under it if another path is generated while this one is still in progress.
        NodeList = new List<NodeSplinePath.NodePathData>(trainPath.NodeList);

        // Update all segments as a complete path has been set
        UpdateSegments();

        return true;
    }

    /// <summary>
    /// Flip the train going in the opposite direction
    /// </summary>
    public void FlipLeader() {
        // Reversing the list makes the former last segment the new leader.
        segments.Reverse();
        leader = segments[0];

        for (int i = segments.Count - 1; i >= 0; --i) {
            if (segments.IsValidIndex(i - 1)) {
                segments[i].SetFollowSegment(segments[i - 1], segmentSeparation);
            }
            else {
                // The new leader must drop its old follow target, or it would keep chasing a
                // segment behind it.
                segments[i].SetFollowSegment(null, 0f);
            }
            // Make the train face the other way
            segments[i].TrainArt.transform.Rotate(transform.up, 180f);
        }
    }

    /// <summary>
    /// Move all the segments along their paths
    /// </summary>
    private void UpdateSegments() {
        foreach (TrainSegment segment in segments) {
            segment.UpdateDistance(trainSpeed);
        }
    }

    void Update() {
        // Stop freezes segments and node checks. Resume continues the same NodeList without
        // rebuilding the path.
        if (Stopped) {
            return;
        }
            
        if (Travelling) {
            // Leaving plays only when the loop is not already running, which means on the first
            // travelling frame.
            if (!AudioController.IsPlaying("Map_Train_Loop")) {
                AudioController.Play("Map_Train_Loop");
                AudioController.Play("Map_Train_Leaving");
            }

            // A while loop lets several nodes passed in one frame all fire in order. The 0.002
            // tolerance counts a node the leader is just short of. Example: NodeDistance 10 on
            // path length 50 triggers at currentDist >= 0.198.
            while (NodeList.IsValidIndex(0) && leader.currentDist >= NodeList[0].NodeDistance / trainPath.Length - 0.002f) {
                // Leader has passed a node, remove it from the list and trigger that the train passed the node
                OverworldLogic.TrainPassedNode(NodeList[0].Node);
                NodeList.RemoveAt(0);
            }
            
            // NodeList emptied during this frame, so the arrival sound plays exactly once. On the
            // next frame Travelling is false.
            if (!Travelling) {
                AudioController.Play("Map_Train_Arriving");
                AudioController.Stop("Map_Train_Leaving");
                if (AudioController.IsPlaying("Map_Train_Loop")) {
                    AudioController.Stop("Map_Train_Loop");
                }
            }

            // Segments still move on the arrival frame so they settle behind the leader.
            UpdateSegments();
        }
    }
    
    public void Resume()
    {
        stopped = false;
    }

    public void Stop()
    {
        stopped = true;
        AudioController.Stop("Map_Train_Arriving");
        AudioController.Stop("Map_Train_Loop");
    }
}
