// One engine world lives for the whole run (static fields cache singletons): no parallel runs.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
