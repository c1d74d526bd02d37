// The tests share one process-wide host stand-in, config and view-model singletons: run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
