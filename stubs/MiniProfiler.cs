// Stand-in for MvcMiniProfiler (not served by NuGet here): a per-request profiler kept in
// HttpContext.Items, started and stopped around each request, with named steps timed by a
// Stopwatch as child timings of a root timing. Results stay on MiniProfiler.Current until the
// request ends and can be read as plain text with RenderPlainText().
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;

namespace MvcMiniProfiler
{
    /// <summary>One timed step; steps opened inside it are its children.</summary>
    public class Timing
    {
        private readonly MiniProfiler profiler;

        internal Timing(MiniProfiler profiler, Timing parent, string name)
        {
            this.profiler = profiler;
            Name = name;
            ParentTiming = parent;
            Children = new List<Timing>();
            StartMilliseconds = profiler.ElapsedMilliseconds;
        }

        public string Name { get; private set; }

        public Timing ParentTiming { get; private set; }

        public List<Timing> Children { get; private set; }

        /// <summary>When the step started, in milliseconds since the profiler started.</summary>
        public double StartMilliseconds { get; private set; }

        /// <summary>Null while the step is still running.</summary>
        public double? DurationMilliseconds { get; private set; }

        public double DurationWithoutChildrenMilliseconds
        {
            get
            {
                double own = DurationMilliseconds ?? 0;
                double children = Children.Sum(c => c.DurationMilliseconds ?? 0);
                return Math.Max(0, own - children);
            }
        }

        public bool IsTrivial
        {
            get { return (DurationMilliseconds ?? 0) <= MiniProfiler.Settings.TrivialDurationThresholdMilliseconds; }
        }

        public int Depth
        {
            get { return ParentTiming == null ? 0 : ParentTiming.Depth + 1; }
        }

        internal void Stop()
        {
            if (DurationMilliseconds == null)
            {
                foreach (Timing child in Children)
                {
                    child.Stop();
                }
                DurationMilliseconds = profiler.ElapsedMilliseconds - StartMilliseconds;
            }
        }
    }

    public class MiniProfiler
    {
        private static readonly object ItemsKey = new object();
        private readonly Stopwatch stopwatch;
        private readonly object sync = new object();
        private Timing head;

        /// <summary>Display settings, used by <see cref="RenderPlainText"/>.</summary>
        public static class Settings
        {
            static Settings()
            {
                TrivialDurationThresholdMilliseconds = 2.0;
            }

            /// <summary>Show each step's time including its children (otherwise its own time only).</summary>
            public static bool PopupShowTimeWithChildren { get; set; }

            /// <summary>Show steps that took no longer than <see cref="TrivialDurationThresholdMilliseconds"/>.</summary>
            public static bool PopupShowTrivial { get; set; }

            public static double TrivialDurationThresholdMilliseconds { get; set; }
        }

        public MiniProfiler(string name)
        {
            Id = Guid.NewGuid();
            Name = name;
            Started = DateTime.UtcNow;
            stopwatch = Stopwatch.StartNew();
            Root = new Timing(this, null, name);
            head = Root;
        }

        public Guid Id { get; private set; }

        public string Name { get; private set; }

        /// <summary>UTC time the profiler started.</summary>
        public DateTime Started { get; private set; }

        public Timing Root { get; private set; }

        public bool HasStopped { get; private set; }

        /// <summary>The whole request's duration once stopped; the time so far before that.</summary>
        public double DurationMilliseconds
        {
            get { return Root.DurationMilliseconds ?? ElapsedMilliseconds; }
        }

        internal double ElapsedMilliseconds
        {
            get { return stopwatch.Elapsed.TotalMilliseconds; }
        }

        /// <summary>The profiler of the current HTTP request, or null when none was started.</summary>
        public static MiniProfiler Current
        {
            get
            {
                HttpContext context = HttpContext.Current;
                return context == null ? null : context.Items[ItemsKey] as MiniProfiler;
            }
        }

        /// <summary>Starts a profiler for the current HTTP request; returns null outside a request.</summary>
        public static MiniProfiler Start()
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                return null;
            }
            string name;
            try
            {
                name = context.Request.Url.PathAndQuery;
            }
            catch (HttpException)
            {
                name = "request";
            }
            var profiler = new MiniProfiler(name);
            context.Items[ItemsKey] = profiler;
            return profiler;
        }

        /// <summary>
        /// Stops the current request's profiler, recording the total duration; with discardResults
        /// the profiler is also removed from the request.
        /// </summary>
        public static void Stop(bool discardResults = false)
        {
            HttpContext context = HttpContext.Current;
            MiniProfiler profiler = Current;
            if (profiler == null)
            {
                return;
            }
            profiler.StopAll();
            if (discardResults)
            {
                context.Items.Remove(ItemsKey);
            }
        }

        /// <summary>The timings as an indented text tree, following <see cref="Settings"/>.</summary>
        public string RenderPlainText()
        {
            var text = new StringBuilder();
            text.AppendFormat(CultureInfo.InvariantCulture, "{0} at {1:u}", Name, Started).AppendLine();
            lock (sync)
            {
                AppendTiming(text, Root);
            }
            return text.ToString();
        }

        internal IDisposable StartStep(string name)
        {
            lock (sync)
            {
                if (HasStopped)
                {
                    return null;
                }
                var timing = new Timing(this, head, name);
                head.Children.Add(timing);
                head = timing;
                return new StepScope(this, timing);
            }
        }

        private void EndStep(Timing timing)
        {
            lock (sync)
            {
                timing.Stop();
                // The parent of the ended step becomes current again, also when the ended step
                // still had open steps inside it (those were stopped with it).
                for (Timing open = head; open != null; open = open.ParentTiming)
                {
                    if (open == timing)
                    {
                        head = timing.ParentTiming ?? Root;
                        break;
                    }
                }
            }
        }

        private void StopAll()
        {
            lock (sync)
            {
                if (HasStopped)
                {
                    return;
                }
                Root.Stop();
                head = Root;
                HasStopped = true;
            }
        }

        private static void AppendTiming(StringBuilder text, Timing timing)
        {
            if (timing.ParentTiming != null && timing.IsTrivial && !Settings.PopupShowTrivial)
            {
                return;
            }
            double milliseconds = Settings.PopupShowTimeWithChildren
                ? timing.DurationMilliseconds ?? 0
                : timing.DurationWithoutChildrenMilliseconds;
            text.Append(new string(' ', timing.Depth * 2))
                .Append(timing.Name)
                .Append("  ")
                .Append(milliseconds.ToString("0.0", CultureInfo.InvariantCulture))
                .Append(timing.DurationMilliseconds == null ? " ms (running)" : " ms")
                .AppendLine();
            foreach (Timing child in timing.Children)
            {
                AppendTiming(text, child);
            }
        }

        private sealed class StepScope : IDisposable
        {
            private readonly MiniProfiler profiler;
            private readonly Timing timing;
            private bool disposed;

            public StepScope(MiniProfiler profiler, Timing timing)
            {
                this.profiler = profiler;
                this.timing = timing;
            }

            public void Dispose()
            {
                if (!disposed)
                {
                    disposed = true;
                    profiler.EndStep(timing);
                }
            }
        }
    }

    public static class MiniProfilerExtensions
    {
        /// <summary>
        /// Times a named step under the profiler's current step until the result is disposed; returns
        /// null (fine in a using statement) when the profiler is null or already stopped.
        /// </summary>
        public static IDisposable Step(this MiniProfiler profiler, string name)
        {
            return profiler == null ? null : profiler.StartStep(name);
        }
    }
}
