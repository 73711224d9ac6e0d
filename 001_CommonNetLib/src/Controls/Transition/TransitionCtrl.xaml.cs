/*
 * Swaps UserControl pages inside contentPresenter and animates the change with storyboards looked
 * up in Resources under the TransitionType name plus an In, Out or InOut suffix. Except for
 * TransitionType.None, which swaps content at once, ShowPage queues pages in _pages and starts a
 * thread-pool task that marshals back to the dispatcher. Slide types animate the old page in
 * contentPresenter and the new one in newContentPresenter together, then move the new page into
 * contentPresenter. Other types play an Out storyboard on the old page, clear it, and play an In
 * storyboard once the next page loads. Loaded and Completed handlers chain these steps, and
 * PageTransitionDone is raised when the last storyboard of a transition completes.
 */
namespace CommonNetLib.Controls.Transition
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Threading.Tasks;

    #endregion

    /// <summary>
    ///     Interaction logic for TransitionCtrl.xaml
    /// </summary>
    public partial class TransitionCtrl : UserControl
    {
        #region Constants and Fields

        /// <summary>
        ///     The transition type property.
        /// </summary>
        public static readonly DependencyProperty TransitionTypeProperty = DependencyProperty.Register(
            "TransitionType", typeof(TransitionType), typeof(TransitionCtrl), 
            new PropertyMetadata(TransitionType.SlideAndFade));

        /// <summary>
        /// Pages waiting to be shown. Although this is a Stack, it is read as a queue:
        /// TakeOldestPage removes the bottom item, so pages appear in the order ShowPage pushed
        /// them.
        /// </summary>
        private readonly Stack<UserControl> _pages = new Stack<UserControl>();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="TransitionCtrl" /> class.
        /// </summary>
        public TransitionCtrl()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public Events

        /// <summary>
        ///     The page transition done.
        /// </summary>
        public event Action PageTransitionDone;

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets the current page.
        /// </summary>
        public UserControl CurrentPage { get; set; }

        /// <summary>
        ///     Gets or sets the transition type.
        /// </summary>
        public TransitionType TransitionType
        {
            get
            {
                return (TransitionType)this.GetValue(TransitionTypeProperty);
            }

            set
            {
                this.SetValue(TransitionTypeProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs when a page that ShowNextPage placed into contentPresenter finishes loading. The In
        /// storyboard is cloned so that the Completed handler and any values set by
        /// InitInStoryboard go on a copy, not on the shared resource. For non-slide types
        /// InitInStoryboard changes nothing. Without an In storyboard the page still becomes
        /// CurrentPage, but PageTransitionDone is not raised.
        /// </summary>
        private void OnNewPageLoaded(object sender, RoutedEventArgs e)
        {
            // The key is the enum name plus a suffix; for the default SlideAndFade it is
            // SlideAndFadeIn.
            var showPage = this.Resources[string.Format("{0}In", this.TransitionType)] as Storyboard;
            if (showPage != null)
            {
                showPage = showPage.Clone();
            }

            this.InitInStoryboard(showPage, this.TransitionType);
            if (showPage != null)
            {
                showPage.Completed += this.OnShowPageCompleted;
                showPage.Begin(this.contentPresenter);
            }

            this.CurrentPage = sender as UserControl;
        }

        /// <summary>
        /// Second step of a non-slide transition. Once the Out storyboard on the old page ends, the
        /// presenter is emptied and the next queued page is put in, and that page's Loaded event
        /// then starts the In storyboard.
        /// </summary>
        private void OnHidePageCompleted(object sender, EventArgs e)
        {
            this.contentPresenter.Content = null;
            this.ShowNextPage();
        }

        private void OnShowPageCompleted(object sender, EventArgs e)
        {
            if (this.PageTransitionDone != null)
            {
                this.PageTransitionDone();
            }
        }

        /// <summary>
        /// Ends a slide transition started by OnPageLoaded.
        /// </summary>
        private void OnHideShowPageCompleted(object sender, EventArgs e)
        {
            // The fourth child of each presenter's TransformGroup is expected to be a
            // TranslateTransform. Its X is set back to 0 so neither presenter keeps a horizontal
            // offset after the storyboard releases its values.
            var transformGroup = this.contentPresenter.RenderTransform as TransformGroup;
            if (transformGroup != null)
            {
                var translateTransform = transformGroup.Children[3] as TranslateTransform;
                if (translateTransform != null)
                {
                    translateTransform.X = 0;
                }
            }

            transformGroup = this.newContentPresenter.RenderTransform as TransformGroup;
            if (transformGroup != null)
            {
                var translateTransform = transformGroup.Children[3] as TranslateTransform;
                if (translateTransform != null)
                {
                    translateTransform.X = 0;
                }
            }

            if (this.newContentPresenter.Content != null)
            {
                var newPage = this.newContentPresenter.Content as UserControl;
                if (newPage != null)
                {
                    // Unhooked before the move, because entering contentPresenter loads the page
                    // again and would otherwise start another InOut storyboard.
                    newPage.Loaded -= this.OnPageLoaded;
                    this.newContentPresenter.Content = null;
                    this.contentPresenter.Content = newPage;

                    this.CurrentPage = newPage;
                }
            }

            if (this.PageTransitionDone != null)
            {
                this.PageTransitionDone();
            }
        }

        /// <summary>
        /// Runs when a page that UnloadShowNextPage placed into newContentPresenter loads. One
        /// cloned InOut storyboard drives both halves: child 0 moves the old page in
        /// contentPresenter and child 1 brings in the new page in newContentPresenter, so the two
        /// slides run together.
        /// </summary>
        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            var showPage = this.Resources[string.Format("{0}InOut", this.TransitionType)] as Storyboard;
            if (showPage != null)
            {
                var showPageClone = showPage.Clone();
                this.InitOutStoryboard(showPageClone, this.TransitionType);
                this.InitInStoryboard(showPageClone, this.TransitionType);

                // Stop releases the animated values when the storyboard ends;
                // OnHideShowPageCompleted then sets the offsets to 0 itself.
                showPageClone.FillBehavior = FillBehavior.Stop;
                showPageClone.Completed += this.OnHideShowPageCompleted;
                // The target names set above are resolved against this.page, the element passed to
                // Begin.
                showPageClone.Begin(this.page);
            }
        }

        /// <summary>
        /// The show page.
        /// </summary>
        /// <param name="newPage">
        /// The new page.
        /// </param>
        public void ShowPage(UserControl newPage)
        {
            if (newPage != null)
            {
                // None skips the queue and all storyboards, and PageTransitionDone is not raised.
                if (this.TransitionType == TransitionType.None)
                {
                    this.contentPresenter.Content = newPage;
                    CurrentPage = newPage;
                    return;
                }

                // Slide types go through UnloadShowPage, which runs one InOut storyboard; every
                // other type goes through ShowNewPage, which plays Out and then In.
                if (this.TransitionType == TransitionType.SlideToLeft
                    || this.TransitionType == TransitionType.SlideToRight)
                {
                    this._pages.Push(newPage);
                    // StartNew runs the method on a thread-pool thread, and both targets marshal
                    // their work back to the UI thread with Dispatcher.Invoke.
                    Task.Factory.StartNew(this.UnloadShowPage);
                }
                else
                {
                    this._pages.Push(newPage);
                    Task.Factory.StartNew(this.ShowNewPage);
                }

                return;
            }

            // A null page queues nothing. The current page is still animated out, and if the queue
            // is empty afterwards, contentPresenter stays empty.
            Task.Factory.StartNew(this.ShowNewPage);
        }

        /// <summary>
        /// If a UserControl is already shown, its Loaded handlers are detached and the next page is
        /// loaded beside it in newContentPresenter. If nothing is shown, the page goes straight
        /// into contentPresenter through ShowNextPage. Content that is not a UserControl leads to
        /// no action.
        /// </summary>
        private void UnloadShowPage()
        {
            this.Dispatcher.Invoke(new Action(
                () =>
                    {
                        if (this.contentPresenter.Content != null)
                        {
                            var currentPage = this.contentPresenter.Content as UserControl;
                            if (currentPage != null)
                            {
                                currentPage.Loaded -= this.OnNewPageLoaded;
                                currentPage.Loaded -= this.OnPageLoaded;
                                this.UnloadShowNextPage();
                                return;
                            }
                        }
                        else
                        {
                            this.ShowNextPage();
                        }
                    }));
        }

        /// <summary>
        /// OnPageLoaded is hooked before the page becomes content, so the handler is in place when
        /// the page raises Loaded.
        /// </summary>
        private void UnloadShowNextPage()
        {
            if (this._pages.Count > 0)
            {
                var pageToShow = this.TakeOldestPage();
                pageToShow.Loaded += this.OnPageLoaded;
                this.newContentPresenter.Content = pageToShow;
            }
        }

        /// <summary>
        /// Same branching as UnloadShowPage, but a shown page is animated out alone by UnloadPage
        /// before the next page is added.
        /// </summary>
        private void ShowNewPage()
        {
            this.Dispatcher.Invoke(new Action(
                () =>
                    {
                        if (this.contentPresenter.Content != null)
                        {
                            var currentPage = this.contentPresenter.Content as UserControl;
                            if (currentPage != null)
                            {
                                currentPage.Loaded -= this.OnNewPageLoaded;
                                currentPage.Loaded -= this.OnPageLoaded;
                                this.UnloadPage();
                                return;
                            }
                        }
                        else
                        {
                            this.ShowNextPage();
                        }
                    }));
        }

        /// <summary>
        /// Hooking Loaded before assigning Content lets OnNewPageLoaded start the In storyboard
        /// once the page is in the tree. Does nothing when the queue is empty.
        /// </summary>
        private void ShowNextPage()
        {
            if (this._pages.Count > 0)
            {
                var pageToShow = this.TakeOldestPage();
                if (pageToShow != null)
                {
                    pageToShow.Loaded += this.OnNewPageLoaded;
                    this.contentPresenter.Content = pageToShow;
                }
            }
        }

        /// <summary>
        /// Removes and returns the page pushed earliest. Stack.ToArray lists items top first, so
        /// the last entry is the oldest, and the rest are pushed back from items[Length-2] down to
        /// items[0] to keep their order. Example: pushes A, B, C give [C, B, A]; A is returned,
        /// then B and C are pushed back, leaving C on top. Callers must check Count &gt; 0 first,
        /// because an empty stack makes the index -1.
        /// </summary>
        private UserControl TakeOldestPage()
        {
            var items = this._pages.ToArray();
            this._pages.Clear();
            for (int i = items.Length - 2; i >= 0; i--)
            {
                this._pages.Push(items[i]);
            }

            return items[items.Length - 1];
        }

        /// <summary>
        /// Plays the Out storyboard on the current page, and OnHidePageCompleted continues when it
        /// ends. Without such a resource nothing more runs, so the old page stays and the queued
        /// page is not shown.
        /// </summary>
        private void UnloadPage()
        {
            var hidePage = this.Resources[string.Format("{0}Out", this.TransitionType)] as Storyboard;
            if (hidePage != null)
            {
                var hidePageClone = hidePage.Clone();
                this.InitOutStoryboard(hidePageClone, this.TransitionType);
                hidePageClone.Completed += this.OnHidePageCompleted;
                hidePageClone.Begin(this.contentPresenter);
            }
        }

        /// <summary>
        /// Only the two slide types get runtime values, because their distances depend on
        /// ActualWidth; other types use the storyboard as stored.
        /// </summary>
        private void InitOutStoryboard(Storyboard storyboard, TransitionType transitionType)
        {
            switch (transitionType)
            {
                case TransitionType.SlideToLeft:
                    this.InitOutSlideToLeft(storyboard);
                    break;

                case TransitionType.SlideToRight:
                    this.InitOutSlideToRight(storyboard);
                    break;
            }
        }

        private void InitInStoryboard(Storyboard storyboard, TransitionType transitionType)
        {
            switch (transitionType)
            {
                case TransitionType.SlideToLeft:
                    this.InitInSlideToLeft(storyboard);
                    break;

                case TransitionType.SlideToRight:
                    this.InitInSlideToRight(storyboard);
                    break;
            }
        }

        /// <summary>
        /// Child 0 runs from 0 to minus the control width, for example from 0 to -800 at
        /// ActualWidth 800. Before layout, ActualWidth 0 gives a 0 to 0 animation.
        /// </summary>
        private void InitOutSlideToLeft(Storyboard storyboard)
        {
            if (storyboard != null)
            {
                var animationOutSlideToLeft = storyboard.Children[0] as DoubleAnimation;
                if (animationOutSlideToLeft != null)
                {
                    animationOutSlideToLeft.To = this.ActualWidth * -1;
                    animationOutSlideToLeft.From = 0;
                    Storyboard.SetTargetName(animationOutSlideToLeft, "contentPresenter");
                }
            }
        }

        private void InitInSlideToLeft(Storyboard storyboard)
        {
            // This null check matters because OnNewPageLoaded passes its lookup result even when
            // no In storyboard exists.
            if (storyboard != null)
            {
                // Child 1 runs from +ActualWidth to 0, for example from 800 to 0.
                var animationInSlideToLeft = storyboard.Children[1] as DoubleAnimation;
                if (animationInSlideToLeft != null)
                {
                    animationInSlideToLeft.To = 0;
                    animationInSlideToLeft.From = this.ActualWidth;
                    Storyboard.SetTargetName(animationInSlideToLeft, "newContentPresenter");
                }
            }
        }

        /// <summary>
        /// Mirror of InitOutSlideToLeft: runs from 0 to +ActualWidth, for example from 0 to 800.
        /// </summary>
        private void InitOutSlideToRight(Storyboard storyboard)
        {
            if (storyboard != null)
            {
                var animationOutSlideToRight = storyboard.Children[0] as DoubleAnimation;
                if (animationOutSlideToRight != null)
                {
                    animationOutSlideToRight.To = this.ActualWidth;
                    animationOutSlideToRight.From = 0;
                    Storyboard.SetTargetName(animationOutSlideToRight, "contentPresenter");
                }
            }
        }

        /// <summary>
        /// Mirror of InitInSlideToLeft: runs from -ActualWidth to 0, for example from -800 to 0.
        /// </summary>
        private void InitInSlideToRight(Storyboard storyboard)
        {
            if (storyboard != null)
            {
                var animationInSlideToRight = storyboard.Children[1] as DoubleAnimation;
                if (animationInSlideToRight != null)
                {
                    animationInSlideToRight.To = 0;
                    animationInSlideToRight.From = this.ActualWidth * -1;
                    Storyboard.SetTargetName(animationInSlideToRight, "newContentPresenter");
                }
            }
        }

        #endregion
    }
}
