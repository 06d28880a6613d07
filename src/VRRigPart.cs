/// <summary>
/// The parts of the player rig that VRTKDeviceInfo.GetPart looks up.
/// </summary>
public enum VRRigPart
{
    LeftHand,
    RightHand,
    Head,
    PlayArea
}
