using System;
using System.IO;
using LorvoRa.Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorvoRa.Tests
{
    /// <summary>
    /// Loads the plugin and its world once per run, through the example's host part.
    /// </summary>
    public class WorldFixture
    {
        public WorldFixture()
        {
            Host.Start();
        }
    }

    [CollectionDefinition("world")]
    public class WorldCollection : ICollectionFixture<WorldFixture>
    {
    }

    /// <summary>
    /// Captures what the engine's Debug writes while an action runs.
    /// </summary>
    public static class Log
    {
        public static string Of(Action action)
        {
            var previous = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(previous);
            }

            return writer.ToString();
        }
    }
}
