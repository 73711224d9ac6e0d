/*
 * Drives the progress page of a WiX bootstrapper UI by turning bootstrapper manager events into
 * bindable percentages, package counters, download sizes and status texts. Plan completion resets
 * the counters. Show resets them too, fills in the product details, sums the download size and
 * subscribes to the cache, execute and overall progress events. Hide removes those subscriptions.
 * A cancel click sets CancelRequestActive, which shows a wait cursor and raises
 * CancelInstallRequested; the next overall or execute progress callback then returns Result.Cancel
 * to the engine.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using CommonNetLib.Controls.WaitCursor;
using CommonNetLib.MvvmFramework.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Definitions;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Packages;
using InstallerBL.Interfaces;
using InstallerBL.Properties;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ProductBootstrapperUI.Views.BaseClasses;

namespace ProductBootstrapperUI.Views.Progress
{
public class ProductProgressViewModel : InstallerPageViewModel
{
    private string _productName;
    private bool _isBundleInstalled;
    private int _progress;
    private int _packageProgress;
    private int _cacheProgress;
    private int _payloadProgress;
    private int _packagesCount;
    private int _currentPackageIndex;
    private string _downloadedAsString;
    private long _downloaded;
    private string _downloadSizeAsString;
    private string _installText;
    private string _downloadText;
    private string _image;
    private bool _cancelRequestActive;
    private InstallActions _installAction;
    private WaitCursor _waitCursor;
    /// <summary>
    /// Package ids seen so far in execute progress; its Count becomes CurrentPackageIndex, and the
    /// key check makes sure each package's download size is added to Downloaded only once per run.
    /// </summary>
    private Dictionary<string, int> _workingPackageSet;
    public event EventHandler CancelInstallRequested;

    public ProductProgressViewModel(IErrorManagerEvents errorManagerEvents, IBootstrapperManager bootstrapperManager, ILanguageManager languageManager) : base(
      errorManagerEvents, bootstrapperManager, languageManager)
    {
      this._workingPackageSet = new Dictionary<string, int>();
      this._installText = Resources.Installing;
      this._downloadText = Resources.Downloading;
      // Listens to its own notifications, so setting InstallAction or CancelRequestActive triggers
      // the side effects in OnOwnPropertyChanged; the setters notify even when the value is
      // unchanged.
      this.PropertyChanged += new PropertyChangedEventHandler(this.OnOwnPropertyChanged);
      // Plan events are hooked up in the constructor and are never removed here, so PlanComplete
      // resets the counters even while the page is hidden, unlike the progress events that Show
      // subscribes.
      bootstrapperManager.RegisterPlanEvents();
      bootstrapperManager.PlanComplete += new EventHandler<PlanCompleteEventArgs>(this.OnPlanComplete);
    }

    public string Image
    {
      get => this._image;
      set
      {
        this._image = value;
        this.OnPropertyChanged(nameof (Image));
      }
    }

    public bool CancelRequestActive
    {
      get => this._cancelRequestActive;
      set
      {
        this._cancelRequestActive = value;
        this.OnPropertyChanged(nameof (CancelRequestActive));
      }
    }

    public bool IsBundleInstalled
    {
      get => this._isBundleInstalled;
      set
      {
        this._isBundleInstalled = value;
        this.OnPropertyChanged(nameof (IsBundleInstalled));
      }
    }

    public string ProductName
    {
      get => this._productName;
      set
      {
        this._productName = value;
        this.OnPropertyChanged(nameof (ProductName));
      }
    }

    public int Progress
    {
      get => this._progress;
      set
      {
        this._progress = value;
        this.OnPropertyChanged(nameof (Progress));
      }
    }

    public int PackageProgress
    {
      get => this._packageProgress;
      set
      {
        this._packageProgress = value;
        this.OnPropertyChanged(nameof (PackageProgress));
      }
    }

    public int PayloadProgress
    {
      get => this._payloadProgress;
      set
      {
        this._payloadProgress = value;
        this.OnPropertyChanged(nameof (PayloadProgress));
      }
    }

    public int CacheProgress
    {
      get => this._cacheProgress;
      set
      {
        this._cacheProgress = value;
        this.OnPropertyChanged(nameof (CacheProgress));
      }
    }

    public int PackagesCount
    {
      get => this._packagesCount;
      set
      {
        this._packagesCount = value;
        this.OnPropertyChanged(nameof (PackagesCount));
      }
    }

    public int CurrentPackageIndex
    {
      get => this._currentPackageIndex;
      set
      {
        this._currentPackageIndex = value;
        this.OnPropertyChanged(nameof (CurrentPackageIndex));
      }
    }

    public string DownloadedAsString
    {
      get => this._downloadedAsString;
      set
      {
        this._downloadedAsString = value;
        this.OnPropertyChanged(nameof (DownloadedAsString));
      }
    }

    public long Downloaded
    {
      get => this._downloaded;
      set
      {
        this._downloaded = value;
        this.OnPropertyChanged(nameof (Downloaded));
      }
    }

    public string DownloadSizeAsString
    {
      get => this._downloadSizeAsString;
      set
      {
        this._downloadSizeAsString = value;
        this.OnPropertyChanged(nameof (DownloadSizeAsString));
      }
    }

    public string InstallText
    {
      get => this._installText;
      private set
      {
        this._installText = value;
        this.OnPropertyChanged(nameof (InstallText));
      }
    }

    public string DownloadText
    {
      get => this._downloadText;
      private set
      {
        this._downloadText = value;
        this.OnPropertyChanged(nameof (DownloadText));
      }
    }

    private void OnOwnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "InstallAction")
      {
        // Setting this to false re-enters this handler through the CancelRequestActive branch,
        // which disposes any wait cursor left from an earlier cancel.
        this.CancelRequestActive = false;
        this.UpdateInstallText();
        switch (this.InstallAction)
        {
          case InstallActions.Install:
          case InstallActions.Modify:
            this.DownloadText = Resources.Downloading;
            break;
          // Removal downloads nothing, so its download label is blank; enum values not listed
          // leave DownloadText as it was.
          case InstallActions.Remove:
            this.DownloadText = string.Empty;
            break;
        }
      }
      else
      {
        if (!(e.PropertyName == "CancelRequestActive"))
          return;
        // The wait cursor created here lasts until CancelRequestActive turns false or Hide
        // disposes it.
        if (this.CancelRequestActive)
          this._waitCursor = new WaitCursor();
        else
          this._waitCursor?.Dispose();
      }
    }

    private void OnCancelInstallRequested(object sender, EventArgs e)
    {
      // Copying the delegate to a local means a handler removed between the null check and the
      // call cannot cause a null invocation.
      EventHandler eventHandler = this.CancelInstallRequested;
      if (eventHandler == null)
        return;
      eventHandler(sender, e);
    }

    private void OnPlanComplete(object sender, PlanCompleteEventArgs e) => this.ResetProgress();

    private void OnBundleProgress(object sender, ProgressEventArgs e)
    {
      this.PackageProgress = e.ProgressPercentage;
      if (!this.CancelRequestActive)
        return;
      // Cancellation is only requested through the event result; the engine decides when it
      // actually stops.
      e.Result = Result.Cancel;
    }

    private void OnPayloadProgress(object sender, ExecuteProgressEventArgs e)
    {
      this.PayloadProgress = e.OverallPercentage;
      // Only the first callback for a package id counts its download size. For example, the first
      // event for a 10 MB package raises Downloaded by 10 MB, and later events for that id add
      // nothing.
      if (!this._workingPackageSet.ContainsKey(e.PackageId))
      {
        this._workingPackageSet.Add(e.PackageId, e.ProgressPercentage);
        MsiPackage packaxge = BundlePackageHelper.FindPackage(this.BootstrapperManager.Packages, e.PackageId);
        if (packaxge != null)
        {
          this.Downloaded += packaxge.DownloadSize;
          this.DownloadedAsString = FileHelper.ToFileSize(this.Downloaded);
        }
      }
      int count = this._workingPackageSet.Count;
      // Caps the shown index at the planned count; if a fourth distinct id arrives while
      // PackagesCount is 3, the index stays at 3.
      if (count <= this.PackagesCount)
        this.CurrentPackageIndex = count;
      // Overall progress is the integer average of the cache and execute percentages: 100 and 50
      // give 75, and 99 and 0 give 49.
      this.Progress = (this.CacheProgress + this.PayloadProgress) / 2;
      if (!this.CancelRequestActive)
        return;
      e.Result = Result.Cancel;
    }

    /// <summary>
    /// Unlike the other two progress handlers, this one never sets a Cancel result.
    /// </summary>
    private void OnAcquireInstallationSourcesProgress(object sender, CacheAcquireProgressEventArgs e)
    {
      this.CacheProgress = e.OverallPercentage;
      this.Progress = (this.CacheProgress + this.PayloadProgress) / 2;
    }

    private void OnButtonCancelClicked()
    {
      this.CancelRequestActive = true;
      this.OnCancelInstallRequested(this, EventArgs.Empty);
    }

    public ICommand CancelCommand
    {
      get
      {
        // A new command is built on each read, and it can always execute.
        return new DelegateCommand(new Action(this.OnButtonCancelClicked), () => true);
      }
    }

    public InstallActions InstallAction
    {
      get => this._installAction;
      set
      {
        this._installAction = value;
        this.OnPropertyChanged(nameof (InstallAction));
      }
    }

    private void UpdateInstallText()
    {
      // Enum values not listed here leave InstallText unchanged.
      switch (this.InstallAction)
      {
        case InstallActions.Install:
          this.InstallText = Resources.Installing;
          break;
        case InstallActions.Remove:
          this.InstallText = Resources.Removing;
          break;
        case InstallActions.Modify:
          this.InstallText = Resources.Modifing;
          break;
      }
    }

    private void ResetProgress()
    {
      this.Downloaded = 0L;
      this.CacheProgress = 0;
      this.PayloadProgress = 0;
      this.Progress = 0;
      this.PackageProgress = 0;
      // The package total comes from the manager's count of changed packages, so the index is
      // measured against the packages the plan changes.
      this.PackagesCount = this.BootstrapperManager.ChangedPackagesCount;
      this.CurrentPackageIndex = 0;
      // A fresh set lets every package id count again, and add its download size again, in the
      // next run.
      this._workingPackageSet = new Dictionary<string, int>();
    }

    private void RegisterProgressEvents()
    {
      // The cache events are enabled on the manager before the cache progress handler is attached.
      this.BootstrapperManager.RegisterCacheEvents(true);
      this.BootstrapperManager.CacheAcquireProgress += new EventHandler<CacheAcquireProgressEventArgs>(this.OnAcquireInstallationSourcesProgress);
      this.BootstrapperManager.ExecuteProgress += new EventHandler<ExecuteProgressEventArgs>(this.OnPayloadProgress);
      this.BootstrapperManager.Progress += new EventHandler<ProgressEventArgs>(this.OnBundleProgress);
    }

    private void UnregisterProgressEvents()
    {
      this.BootstrapperManager.RegisterCacheEvents(false);
      this.BootstrapperManager.CacheAcquireProgress -= new EventHandler<CacheAcquireProgressEventArgs>(this.OnAcquireInstallationSourcesProgress);
      this.BootstrapperManager.ExecuteProgress -= new EventHandler<ExecuteProgressEventArgs>(this.OnPayloadProgress);
      this.BootstrapperManager.Progress -= new EventHandler<ProgressEventArgs>(this.OnBundleProgress);
    }

    public override void Show()
    {
      // The setup runs only when the page is not yet visible, so a second Show call on a visible
      // page does not subscribe the handlers twice.
      if (!this.Visible)
      {
        UseCaseProduct activeProduct = this.BootstrapperManager.ActiveProduct;
        this.ResetProgress();
        // Falls back to the bundle's display name when there is no active product.
        this.ProductName = activeProduct != null ? activeProduct.DisplayName : this.BootstrapperManager.BundleDisplayName;
        if (activeProduct?.ProductImage != null)
          this.Image = activeProduct.ProductImage.Content;
        this.IsBundleInstalled = this.BootstrapperManager.IsBundleInstalled;
        this.CalculateDownloadSize();
        this.RegisterProgressEvents();
      }
      base.Show();
    }

    private void CalculateDownloadSize()
    {
      long num = 0;
      // Only packages whose state is Present count. For example, two Present packages of 5 MB and
      // 3 MB give 8 MB, and packages in any other state add nothing.
      foreach (MsiPackage package in this.BootstrapperManager.Packages)
      {
        if (package.State == PackageState.Present)
          num += package.DownloadSize;
      }
      this.DownloadSizeAsString = FileHelper.ToFileSize(num);
      // Downloaded was just cleared by ResetProgress in Show, so this usually starts the counter
      // label at zero.
      this.DownloadedAsString = FileHelper.ToFileSize(this.Downloaded);
    }

    public override void Hide()
    {
      // Handlers are removed only if the page was visible, which matches the condition under which
      // Show added them.
      if (this.Visible)
        this.UnregisterProgressEvents();
      // The wait cursor is disposed even if a cancel is still pending, so it does not outlive the
      // page.
      this._waitCursor?.Dispose();
      base.Hide();
    }
}
}
