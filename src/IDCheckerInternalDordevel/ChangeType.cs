/*
 * Labels how an item compares between states, using explicit, reorder-proof integer values.
 */
namespace IDCheckerInternalDordevel
{
    public enum ChangeType
    {
        Changed = 0,
        Unchanged = 1,
        New = 2,
        Deleted = 3
    }
}
