/*
 * Exercises UiElementViewModel trees in four ways. A startup thread brings elements up in two
 * stages, Minimized then Maximized, ordered by sibling priority. Validity flows up from children.
 * Elements move between parents. Releasing a stage spreads down the tree. The Child helper creates
 * each element and attaches it with InitParent, so every test works on real parent links.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Startup;
using Xunit;

namespace CommonNetLib.Tests.Dashboard
{
    public class UiElementViewModelTests
    {
        /// <summary>
        /// The child is attached through InitParent, the call the re-parenting test checks, so it
        /// lands in parent.ChildElements. Lower priorities start first (early, 1, before late, 2).
        /// The default int.MaxValue is the largest value, so it puts a child after any sibling
        /// given a priority.
        /// </summary>
        private static UiElementViewModel Child(UiElementViewModel parent, string id, int priority = int.MaxValue)
        {
            var child = new UiElementViewModel(id, priority);
            child.InitParent(parent);
            return child;
        }

        [Fact]
        public void StartupThreadInitializesMinimizedThenMaximizedByPriorityAndShowsPendingElements()
        {
            // Root is the element handed to the startup thread. Its own Initialized events are not
            // recorded, so the expected list covers only the three children.
            var root = new UiElementViewModel("root");
            var late = Child(root, "late", 2);
            var early = Child(root, "early", 1);
            var section = Child(early, "section");
            // Only section asks to be shown once its Maximized stage is done. That is why section
            // ends visible and early, without this call, does not.
            section.SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
            var order = new List<string>();
            foreach (var element in new[] { late, early, section })
            {
                // Initialized may be raised on the startup thread rather than this one, so
                // additions to order are locked.
                element.Initialized += (s, e) => { lock (order) order.Add(((UiElementViewModel)s).UniqueId + " " + e.Mode); };
            }

            // The thread is given the current dispatcher. Work it posts to the UI side therefore
            // waits in this test thread's queue until that queue is pumped below.
            var thread = new UiElementStartupThread(Dispatcher.CurrentDispatcher, root);
            Assert.True(thread.Init());
            thread.Run();
            thread.Resume();
            var watch = Stopwatch.StartNew();
            // late is the last element to reach Maximized in the expected order, so once it is
            // there every stage has run. The 5000 ms cap keeps a hang from blocking the run; the
            // assertions then fail instead.
            while (!late.IsInitializedMaximized && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(10);
            }
            thread.Release();
            // The frame stops only from a Background-priority callback. Every dispatcher item
            // queued at a higher priority, such as a pending show, runs before the asserts.
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
            Dispatcher.PushFrame(frame);

            // Siblings go by priority and each element's descendants follow it: early (1), its
            // child section, then late (2). All three pass Minimized before any reaches Maximized.
            Assert.Equal(new[] { "early Minimized", "section Minimized", "late Minimized", "early Maximized", "section Maximized", "late Maximized" }, order);
            Assert.True(section.IsVisible);
            Assert.False(early.IsVisible);
        }

        [Fact]
        public void ValidityReachesTheParentOnlyFromForwardingChildren()
        {
            var root = new UiElementViewModel("root");
            var page = Child(root, "page");
            var field = Child(page, "field");
            var hint = Child(page, "hint");
            // hint keeps its own IsValid but does not pass it on, so page ignores its change
            // below.
            hint.ForwardValidStateToParent = false;
            int changes = 0;
            // Counted on root, two levels above the fields, so the count shows the change
            // travelling through page.
            root.IsValidChanged += (s, e) => changes++;

            hint.IsValid = false;
            Assert.True(page.IsValid);

            field.IsValid = false;
            Assert.False(page.IsValid);
            Assert.False(root.IsValid);

            field.IsValid = true;
            Assert.True(root.IsValid);
            // Two events: false when field failed and true when it recovered. hint's change
            // produced none.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void ChildIsKeptOnceAndMovesWithInitParent()
        {
            var first = new UiElementViewModel("first");
            var second = new UiElementViewModel("second");
            var child = Child(first, "child");

            // Adding an element already in the list is refused and leaves a single entry.
            Assert.False(first.AddChildElement(child));
            Assert.Single(first.ChildElements);

            // Moving child to second also drops it from first's list.
            child.InitParent(second);
            Assert.Empty(first.ChildElements);
            Assert.Same(second, child.Parent);
            Assert.True(child.ElementExistsInTree(second));
            Assert.False(child.ElementExistsInTree(first));

            var other = new UiElementViewModel("other");
            // With the second argument true, other becomes the only child of second. child is
            // detached and its Parent becomes null.
            other.InitParent(second, true);
            Assert.Same(other, Assert.Single(second.ChildElements));
            Assert.Null(child.Parent);
        }

        [Fact]
        public void ReleasingTheMinimizedStageReleasesTheDescendantsMaximizedStageFirst()
        {
            var root = new UiElementViewModel("root");
            var child = Child(root, "child");
            var grandChild = Child(child, "grandChild");
            foreach (var element in new[] { root, child, grandChild })
            {
                // Each element reaches both stages, Minimized first, with the test instance as the
                // initializing sender.
                element.Initialize(this, UiElementInitializeMode.Minimized);
                element.Initialize(this, UiElementInitializeMode.Maximized);
            }

            // Releasing root's Minimized stage takes both stages from child and grandChild, while
            // root itself keeps its Maximized flag.
            Assert.True(root.Release(this, UiElementInitializeMode.Minimized));

            Assert.False(child.IsInitializedMaximized || child.IsInitializedMinimized);
            Assert.False(grandChild.IsInitializedMaximized || grandChild.IsInitializedMinimized);
            Assert.True(root.IsInitializedMaximized);
            Assert.False(root.IsInitialized(UiElementInitializeMode.None));
        }
    }
}
