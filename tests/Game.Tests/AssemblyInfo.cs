using Xunit;

// The game keeps its state in statics (save data, singletons, the engine stand-in's scene), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
