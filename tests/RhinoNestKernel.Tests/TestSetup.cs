using Xunit;

// The host stand-in's document and the licence manager are shared statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
