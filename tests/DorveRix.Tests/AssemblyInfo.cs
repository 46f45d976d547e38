using Xunit;

// The parts keep process-wide state (logged-in user, transport service), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
