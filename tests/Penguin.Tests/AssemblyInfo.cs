// The engine stand-in is one process-wide world: tests take turns with it.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
