using Xunit;

// The library keeps static state (host, packet numbers, receiver, flash queue): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
