// LiteDB 5.0.21's shared type mapper races when several containers open databases at once
// (LiteDB issue #2536), so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
