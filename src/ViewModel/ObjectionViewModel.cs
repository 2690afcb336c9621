/*
 * Exposes the fields of an ObjectionStateModel as bindable properties that raise PropertyChanged
 * only when a setter actually changes the stored value. The model passed to the constructor is
 * kept in a public field, and every property reads and writes it directly. Construction then
 * overwrites the shake threshold and the three custom media paths with values from Preferences,
 * falling back to 1.5 and null when a key is missing. The other fields keep whatever the model
 * already held.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ObjectionApp.Model;

namespace ObjectionApp.ViewModel
{
    public class ObjectionViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Public and writable: assigning a different model here changes what every property
        /// returns but raises no PropertyChanged, so bound views keep old values until some setter
        /// fires.
        /// </summary>
        public ObjectionStateModel model;

        /// <summary>
        /// 启动页是否播放完毕
        /// </summary>
        public bool AppStart
        {
            get => model.appStart;
            set
            {
                // The inequality check means that setting the current value again, for example
                // false over false, raises nothing.
                if (model.appStart != value)
                {
                    model.appStart = value;
                    // With no argument, CallerMemberName supplies "AppStart", the same name the
                    // other setters pass through nameof.
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// 当前角色。0=朱云绛，1=成步堂龙一，2=王泥喜法介，3=狩魔冥。
        /// </summary>
        public int RoleSet
        {
            get => model.roleSet;
            set
            {
                if (model.roleSet != value)
                {
                    model.roleSet = value;
                    OnPropertyChanged(nameof(RoleSet));
                }
            }
        }

        /// <summary>
        /// 当前语言。0中文。1=日文。2=英文
        /// </summary>
        public int RoleLanguageState
        {
            get => model.roleLanguageState;
            set
            {
                if (model.roleLanguageState != value)
                {
                    model.roleLanguageState = value;
                    OnPropertyChanged(nameof(RoleLanguageState));
                }
            }
        }

        /// <summary>
        /// 语音类型。0经典，1简洁
        /// </summary>
        public int VoiceStyleState
        {
            get => model.voiceStyleState;
            set
            {
                if (model.voiceStyleState != value)
                {
                    model.voiceStyleState = value;
                    OnPropertyChanged(nameof(VoiceStyleState));
                }
            }
        }

        public int BgmSetState
        {
            get => model.bgmSetState;
            set
            {
                if (model.bgmSetState != value)
                {
                    model.bgmSetState = value;
                    OnPropertyChanged(nameof(BgmSetState));
                }
            }
        }

        /// <summary>
        /// 主按钮点击状态。0（空闲）。1（异议播放中）。2（无声）
        /// </summary>
        public int ObjectionPlayingState
        {
            get => model.objectionPlayingState;
            set
            {
                if (model.objectionPlayingState != value)
                {
                    model.objectionPlayingState = value;
                    OnPropertyChanged(nameof(ObjectionPlayingState));
                }
            }
        }

        /// <summary>
        /// 摇一摇灵敏度
        /// </summary>
        public double ShakeThreshold
        {
            get => model.shakeThreshold;
            set
            {
                // Doubles are compared exactly, so setting 1.5 twice notifies once, while a value
                // that differs only in the last bit counts as a change.
                if (model.shakeThreshold != value)
                {
                    model.shakeThreshold = value;
                    OnPropertyChanged(nameof(ShakeThreshold));
                }
            }
        }

        /// <summary>
        /// 加速度幅度
        /// </summary>
        public double Magnitude
        {
            get => model.magnitude;
            set
            {
                if (model.magnitude != value)
                {
                    model.magnitude = value;
                    OnPropertyChanged(nameof(Magnitude));
                }
            }
        }

        /// <summary>
        /// 是否允许摇动显示图片
        /// </summary>
        public bool allowShakeImage
        {
            get => model.allowShakeImage;
            set
            {
                if (model.allowShakeImage != value)
                {
                    model.allowShakeImage = value;
                    // The event carries the lower-case name allowShakeImage, so binding paths must
                    // spell it the same way.
                    OnPropertyChanged(nameof(allowShakeImage));
                }
            }
        }

        /// <summary>
        /// 自定义图片
        /// </summary>
        public string CustomImage
        {
            get => model.customImage;
            set
            {
                // String != compares contents, so assigning an equal string, or null over null,
                // raises nothing.
                if (model.customImage != value)
                {
                    model.customImage = value;
                    OnPropertyChanged(nameof(CustomImage));
                }
            }
        }

        /// <summary>
        /// 自定义语音
        /// </summary>
        public string CustomVoice
        {
            get => model.customVoice;
            set
            {
                if (model.customVoice != value)
                {
                    model.customVoice = value;
                    OnPropertyChanged(nameof(CustomVoice));
                }
            }
        }

        /// <summary>
        /// 自定义bgm
        /// </summary>
        public string CustomBGM
        {
            get => model.customBgm;
            set
            {
                if (model.customBgm != value)
                {
                    model.customBgm = value;
                    OnPropertyChanged(nameof(CustomBGM));
                }
            }
        }

        /// <summary>
        /// Every new instance resets those four model fields from storage, and the notifications
        /// raised here reach no handler, because none can be attached before the constructor
        /// returns.
        /// </summary>
        public ObjectionViewModel(ObjectionStateModel _model)
        {
            this.model = _model;

            GetAppPreferences();
        }

        /// <summary>
        /// 获取存储的用户偏好的设置
        /// </summary>
        public void GetAppPreferences()
        {
            // On a first launch with nothing stored, this yields ShakeThreshold 1.5 and null for
            // the three custom paths, each set through its own property setter.
            ShakeThreshold = Preferences.Get("ShakeThreshold", 1.5);
            CustomVoice = Preferences.Get("CustomVoice", null);
            // The image path is stored under the key CustomObjection, not CustomImage, so code
            // that saves it must use this key for it to be read back here.
            CustomImage = Preferences.Get("CustomObjection", null);
            CustomBGM = Preferences.Get("CustomBGM", null);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call lets setters run when no subscriber is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
