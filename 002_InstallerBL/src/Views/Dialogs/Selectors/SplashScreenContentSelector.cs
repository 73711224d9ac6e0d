/*
 * Picks the data template for the splash screen's content area from the runtime type of the bound
 * view model: plain progress, download progress, question or downgrade. The four templates are
 * supplied through settable properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace InstallerBL.Views.Dialogs.Selectors
{
    public class SplashScreenContentSelector : DataTemplateSelector
    {
        public DataTemplate ProgressTemplate { get; set; }
        public DataTemplate DownloadProgressTemplate { get; set; }
        public DataTemplate QuestionTemplate { get; set; }
        public DataTemplate DowngradeTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item or any other item type falls back to ProgressTemplate.
            DataTemplate selectedTemplate = ProgressTemplate;

            if (item is SplashScreenProgressViewModel)
            {
                selectedTemplate = ProgressTemplate;
            }
            else if (item is SplashScreenDownloadProgressViewModel)
            {
                selectedTemplate = DownloadProgressTemplate;
            }
            else if (item is SplashScreenQuestionViewModel)
            {
                selectedTemplate = QuestionTemplate;
            }
            else if (item is SplashScreenDowngradeViewModel)
            {
                selectedTemplate = DowngradeTemplate;
            }

            return selectedTemplate;
        }

        /// <summary>
        /// On the UI thread it clears and reassigns this selector on the ContentPresenter, so WPF
        /// selects a template again. From another thread it re-runs itself synchronously through
        /// the container's dispatcher. The container must be a ContentPresenter, or the cast
        /// throws.
        /// </summary>
        private void ResetContentTemplateSelector(DependencyObject container)
        {
            if (container.Dispatcher.CheckAccess())
            {
                var contentPresenter = (ContentPresenter)container;
                contentPresenter.ContentTemplateSelector = null;
                contentPresenter.ContentTemplateSelector = this;
                return;
            }

            container.Dispatcher.Invoke(DispatcherPriority.Normal, new Action<DependencyObject>(ResetContentTemplateSelector), container);
        }

    }
}
