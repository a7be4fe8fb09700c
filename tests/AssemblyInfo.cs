using Xunit;

// The plugins' native stand-ins and the game's engine stand-in hold process-wide state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
