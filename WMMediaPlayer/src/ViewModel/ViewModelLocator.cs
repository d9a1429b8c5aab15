/*
 * Registers the app's view models and media services with SimpleIoc and resolves them for XAML
 * bindings. The constructor points CommonServiceLocator at SimpleIoc.Default and registers the
 * types, and the properties resolve on demand. GetInstance hands back one cached instance per
 * type, so views binding the same property share state. Two player types sit side by side: an FFME
 * MediaElement that plays on load and loops, and a muted, manually driven WPF MediaElement.
 * TestWindowModel receives the FFME player through its constructor.
 */
using CommonServiceLocator;

using FormatFactoryModel.ClassEntity;

using GalaSoft.MvvmLight.Ioc;

using System;

using Unosquare.FFME;
using Unosquare.FFME.Common;

using WMMediaPlayer.Core;
using WMMediaPlayer.Infrastructure;
using WMMediaPlayer.Stores;

namespace WMMediaPlayer.ViewModel
{
    public class ViewModelLocator : GalaSoft.MvvmLight.ViewModelBase
    {
        public ViewModelLocator()
        {
            // This has to run first: the properties read through ServiceLocator.Current, which has
            // no provider until this line runs.
            ServiceLocator.SetLocatorProvider(() => GalaSoft.MvvmLight.Ioc.SimpleIoc.Default);

            // A plain Register<T>() lets SimpleIoc build T through its constructor and fill its
            // parameters from these same registrations. Registration order therefore does not
            // matter, as long as everything is registered before the first property read.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<SettingViewModel>();
            SimpleIoc.Default.Register<RegularSettingViewModel>();
            SimpleIoc.Default.Register<ExtensionAssociationViewModel>();
            SimpleIoc.Default.Register<PlayerListViewModel>();
            // The factory runs on the first resolve and its result is cached, so the MediaElement
            // property and TestWindowModel get the same player.
            SimpleIoc.Default.Register<MediaElement>(() =>
            {
                var player = new MediaElement
                {
                    LoadedBehavior = MediaPlaybackState.Play,
                    Focusable = false,
                    LoopingBehavior = MediaPlaybackState.Play,
                };
                return player;
            });
            SimpleIoc.Default.Register<IMediaFileList>(() => new MediaFileList());
            SimpleIoc.Default.Register<PlayerControllerViewModel>();
            SimpleIoc.Default.Register<ISwitchModeController>(() => new SwitchModelController());
            SimpleIoc.Default.Register<HeaderViewModel>();
            SimpleIoc.Default.Register<MainPageViewModel>();
            SimpleIoc.Default.Register<OpenFilesViewModel>();
            SimpleIoc.Default.Register<MessageNotifyViewModel>();
            SimpleIoc.Default.Register<IPermissionCheck>(() => new PermissionCheck());
            SimpleIoc.Default.Register<CutOutViewModel>();
            SimpleIoc.Default.Register<FormatViewModel>();
            SimpleIoc.Default.Register<CompressViewModel>();
            SimpleIoc.Default.Register<VideoMergeViewModel>();
            SimpleIoc.Default.Register<RechristenViewModel>();
            SimpleIoc.Default.Register<AppStore>();
            // A separate registration keyed by the WPF MediaElement type; no property here exposes
            // it, so it is only reachable by resolving that type.
            SimpleIoc.Default.Register<System.Windows.Controls.MediaElement>(() =>
            {
                var player = new System.Windows.Controls.MediaElement
                {
                    IsMuted = true,//静音播放

                    LoadedBehavior = System.Windows.Controls.MediaState.Manual,//设置播放模式为手动播放
                    Stretch = System.Windows.Media.Stretch.Fill,//窗口铺满模式
                    UnloadedBehavior = System.Windows.Controls.MediaState.Manual,//释放要使用Stop方法，不然会锁定释放不了
                };
                return player;
            });
            SimpleIoc.Default.Register<TestWindowModel>();
            SimpleIoc.Default.Register<VideoFilterModel.VideoAdjustViewModel>();
        }


        /// <summary>
        /// Cached like the other GetInstance properties, so repeated reads return the same
        /// TestWindowModel and player.
        /// </summary>
        public TestWindowModel TestWindowViewModel => ServiceLocator.Current.GetInstance<TestWindowModel>();

        public CutOutViewModel CutOut
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CutOutViewModel>();
            }
        }

        public PlayerControllerViewModel PlayerController
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PlayerControllerViewModel>();
            }
        }

        public HeaderViewModel Header
        {
            get
            {
                return ServiceLocator.Current.GetInstance<HeaderViewModel>();
            }
        }

        public OpenFilesViewModel OpenFiles
        {
            get
            {
                return ServiceLocator.Current.GetInstance<OpenFilesViewModel>();
            }
        }

        public MainPageViewModel MainPage
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainPageViewModel>();
            }
        }

        public SettingViewModel SettingView
        {
            get { return ServiceLocator.Current.GetInstance<SettingViewModel>(); }
        }

        public RechristenViewModel rechristenView
        {
            get { return ServiceLocator.Current.GetInstance<RechristenViewModel>(); }
        }

        public MessageNotifyViewModel MessageNotify
        {
            get { return ServiceLocator.Current.GetInstance<MessageNotifyViewModel>(); }
        }


        public ExtensionAssociationViewModel ExtensionAssociationView
        {
            // SimpleIoc builds a fresh instance on every read and keeps none of them. The unkeyed
            // properties return one cached instance instead.
            get { return SimpleIoc.Default.GetInstanceWithoutCaching<ExtensionAssociationViewModel>(); }
        }

        public RegularSettingViewModel RegularSettingView
        {
            get { return SimpleIoc.Default.GetInstanceWithoutCaching<RegularSettingViewModel>(); }
        }

        public MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public PlayerListViewModel PlayerList
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PlayerListViewModel>();
            }
        }
        public MediaElement MediaElement
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MediaElement>();
            }
        }

        public VideoFilterModel.VideoAdjustViewModel VideoAdjustVM => ServiceLocator.Current.GetInstance<VideoFilterModel.VideoAdjustViewModel>();
    }

    /// <summary>
    /// SimpleIoc fills the constructor's MediaElement parameter with the shared FFME player
    /// registered above.
    /// </summary>
    public class TestWindowModel
    {
        private MediaElement mediaElement;

        public TestWindowModel(MediaElement mediaElement)
        {
            this.mediaElement = mediaElement;
        }

        /// <summary>
        /// As async void, it hands control back to the caller once Open starts, and the caller
        /// cannot await it. filePath must form an absolute Uri, because new Uri(string) throws on a
        /// relative one; a local path like C:\a.mp4 is accepted.
        /// </summary>
        public async void SetVideoData(string filePath)
        {
            await mediaElement.Open(new Uri(filePath));
        }
    }
}
