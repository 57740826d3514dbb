/// <summary>
/// Handler type for the bone-update events, given a SkeletonRenderer.
/// </summary>
public delegate void UpdateBonesDelegate (SkeletonRenderer skeletonRenderer);
