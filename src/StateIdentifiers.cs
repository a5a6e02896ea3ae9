/// <summary>
/// State indices shared by the states and their machines; each value is the slot of that state
/// in its machine's table.
/// </summary>
public static class StateIdentifiers
{
    /// <summary>
    /// Matches VillagerStateMachine's constants. Slot 4 is the building state.
    /// </summary>
    public enum VillagerStates
    {
        IDLE_VILLAGER = 0,
        RUN_VILLAGER = 1,
        GET_RESOURCE_VILLAGER = 2,
        RETURN_RESOURCE_VILLAGER = 3,
        ATTACK_MODE_VILLAGER = 4,
        DYING_VILLAGER = 5,
        DESTROY_VILLAGER = 6
    }

    /// <summary>
    /// NUM_STATES stays last so it equals the number of soldier states.
    /// </summary>
    public enum SoldierStates
    {
        IDLE_SOLDIER,
        RUN_SOLDIER,
        DYING_SOLDIER,
        DESTROY_SOLDIER,
        ATTACK_MODE_SOLDIER,
        GUARD_MODE_SOLDIER,
        NUM_STATES
    }
}
