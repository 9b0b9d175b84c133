using Xunit;

// The engine stand-in is one static world: tests run one at a time, each starting from Host.Reset().
[assembly: CollectionBehavior(DisableTestParallelization = true)]
