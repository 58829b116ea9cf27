using Xunit;

// The pane service's handlers and Mediator.Current are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
