namespace RenviRel.Management.CarManagement.Upgrading
{
    /// <summary>
    /// What a skin upgrade is put on; None, the default, is for the upgrades that are no skins.
    /// </summary>
    public enum CarSkinTarget
    {
        None = 0,
        Body,
        Wheels
    }
}
