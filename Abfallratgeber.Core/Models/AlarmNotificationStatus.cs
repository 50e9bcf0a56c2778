namespace Abfallratgeber.Models
{
    /// <summary>
    /// The importer-era names (PENDING_ADD, ADD_REQUESTED, PENDING_DELETE) stand for the same states.
    /// </summary>
    public enum AlarmNotificationStatus
    {
        ActivatePending,
        ModifyPending,
        DeletePending,
        Active,
        PENDING_ADD = ActivatePending,
        ADD_REQUESTED = ModifyPending,
        PENDING_DELETE = DeletePending
    }
}
