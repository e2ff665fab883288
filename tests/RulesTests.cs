/*
 * Checks standalone rules of the pinning extension: path validity limits, the availability checker
 * and the SharpShell logger run in a fresh AppDomain, path comparison, and the eviction order of
 * both cache buffers. None of these tests derive from ShellTestBase, so they create no temporary
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Intel.Calnotor.Pinning;
using Intel.Calnotor.Pinning.ShellExt;
using Xunit;

namespace EvleTix.Tests
{
    public class RulesTests
    {
        [Theory]
        [InlineData(259, false, true)]
        [InlineData(260, false, false)]
        [InlineData(253, true, false)]
        [InlineData(253, false, true)]
        [InlineData(252, true, true)]
        public void IsPathValidRejectsLongPathsAndCutNamesOf253(int length, bool swungDash, bool valid)
        {
            // Builds a path of exactly length characters: "/" then an optional "~" then letters. A
            // length of 259 passes and 260 fails. At 253 only the form with "~" fails, while 252
            // with "~" passes.
            string path = "/" + (swungDash ? "~" : "") + new string('a', length - (swungDash ? 2 : 1));
            var checker = CalnotorAvailabilityChecker.Instance;
            // Asserted first, so a disabled checker fails here rather than as a wrong validity
            // answer.
            Assert.True(checker.IsCalnotorEnabled(doLog: false, immediateCheck: true));

            Assert.Equal(valid, checker.IsPathValid(path));
        }

        /// <summary>
        /// A new domain, so that the checker is the first of the extension's classes initialized.
        /// </summary>
        [Fact]
        public void AvailabilityCheckerWorksAsTheFirstClassTouched()
        {
            RunInNewDomain(TouchAvailabilityChecker);
        }

        private static void TouchAvailabilityChecker()
        {
            Assert.True(CalnotorAvailabilityChecker.Instance.IsCalnotorEnabled(doLog: false, immediateCheck: true));
        }

        /// <summary>
        /// A domain with no entry assembly, as in a native host such as Explorer.
        /// </summary>
        [Fact]
        public void SharpShellLoggerWritesWithNoEntryAssembly()
        {
            RunInNewDomain(LogFromNativeHost);
        }

        private static void LogFromNativeHost()
        {
            Assert.Null(System.Reflection.Assembly.GetEntryAssembly());
            // A fresh GUID, so finding it in the log proves this call wrote it.
            string message = Guid.NewGuid().ToString();

            SharpShell.Helpers.logger.log(message);

            Assert.Contains(message, System.IO.File.ReadAllText(SharpShell.Helpers.logger.log_path));
        }

        private static void RunInNewDomain(CrossAppDomainDelegate callBack)
        {
            // Reuses the current domain's setup so the test and extension assemblies load in it;
            // the finally unloads the domain even when the callback throws.
            var domain = AppDomain.CreateDomain("test", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(callBack);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void PathHelperComparesPathsLogicallyAndMatchesVolumesByLetters()
        {
            Assert.True(PathHelper.ArePathsEqual("/tmp/d/a", "/TMP/d/a/"));
            Assert.True(PathHelper.ArePathsEqual(@"\\?\/tmp/d/a", "/tmp/d/a"));
            Assert.False(PathHelper.ArePathsEqual("/tmp/d/a", "/tmp/d/b"));
            // An empty path throws rather than comparing as unequal.
            Assert.Throws<ArgumentNullException>(() => PathHelper.ArePathsEqual("", "/tmp"));

            Assert.True(PathHelper.IsPathOnVolume("/tmp/d/a", "/"));
            Assert.False(PathHelper.IsPathOnVolume("/tmp/d/a", @"D:\"));
        }

        [Fact]
        public void CacheBufferEvictsTheLeastRecentlyUsedEntry()
        {
            var cache = new CacheBuffer<string, int>(recordCapacity: 2);
            cache.CacheValue("a", 1);
            // The pauses keep the accesses apart in time: a is written, b written, a read, then b
            // rewritten. When c arrives, a's last use is the oldest, so a is the entry evicted.
            Thread.Sleep(20);
            cache.CacheValue("b", 2);
            Thread.Sleep(20);
            cache.Read("a");
            Thread.Sleep(20);
            cache.CacheValue("b", 3);

            cache.CacheValue("c", 4);

            Assert.True(cache.ContainsKey("b"));
            Assert.False(cache.ContainsKey("a"));
            Assert.Equal(4, cache.Read("c"));
        }

        [Fact]
        public void CircularDictBufferEvictsTheEntryThatSortsLast()
        {
            var buffer = new CircularDictBuffer<string, ShowPinLastUpdate>(2, StringComparer.InvariantCultureIgnoreCase, new PairPathShowPinComparer());
            DateTime now = DateTime.Now;
            buffer.Add("/d/old", new ShowPinLastUpdate { LastUpdate = now.AddMinutes(-2) });
            buffer.Add("/d/new", new ShowPinLastUpdate { LastUpdate = now.AddMinutes(-1) });
            // Under the ignore-case key comparer this names the same entry as /d/old, so the
            // buffer still holds two keys. Adding /d/newest then has to drop one, and the test
            // expects it to be this one rather than /d/new.
            buffer.Add("/D/OLD", new ShowPinLastUpdate { ShowPin = true, LastUpdate = now.AddMinutes(-3) });

            buffer.Add("/d/newest", new ShowPinLastUpdate { LastUpdate = now });

            Assert.False(buffer.ContainsKey("/d/old"));
            Assert.True(buffer.ContainsKey("/d/new"));
            Assert.True(buffer.ContainsKey("/d/newest"));
        }
    }
}
