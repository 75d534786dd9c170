using Xunit;

// ProgramBase の共有データとデータベースのパスを使うため、テストは順に実行する
[assembly: CollectionBehavior(DisableTestParallelization = true)]
