using Xunit;

// Engine.Scene is static, as in the game: tests that use it must not run side by side
[assembly: CollectionBehavior(DisableTestParallelization = true)]
