using Xunit;

// Tests share the engine's and the game's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
