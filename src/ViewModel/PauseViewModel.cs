/*
 * Mirrors ObjectionViewModel member for member: each property reads and writes a field of the held
 * ObjectionStateModel and raises PropertyChanged only when the value differs. Construction reloads
 * the shake threshold and the three custom media paths from Preferences. When both view models
 * hold the same model instance, a change made through one updates the shared field but notifies
 * only that view model's subscribers, and building this one rewrites the four preference-backed
 * fields again.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ObjectionApp.Model;

namespace ObjectionApp.ViewModel
{
    public class PauseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Assigning a new model changes what all getters return without any notification.
        /// </summary>
        public ObjectionStateModel model;

        /// <summary>
        /// 当前角色。0=朱云绛，1=成步堂龙一，2=王泥喜法介，3=狩魔冥。
        /// </summary>
        public int RoleSet
        {
            get => model.roleSet;
            set
            {
                // The guard keeps an assignment of the current role, such as 2 over 2, from
                // notifying.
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
                // A NaN threshold would notify on every assignment, because NaN never equals
                // itself, including when compared with a stored NaN.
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
                    // Notified under the lower-case name, matching the property's declaration.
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
                // Strings compare by value, so setting null when the field is already null raises
                // nothing.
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
        /// GetAppPreferences runs before any subscriber can exist, so its loads notify no one, and
        /// bindings see these values on their first read.
        /// </summary>
        public PauseViewModel(ObjectionStateModel _model)
        {
            this.model = _model;

            GetAppPreferences();
        }

        /// <summary>
        /// 获取存储的用户偏好的设置
        /// </summary>
        public void GetAppPreferences()
        {
            // The keys and defaults match ObjectionViewModel: a missing ShakeThreshold gives 1.5
            // and a missing path key gives null.
            ShakeThreshold = Preferences.Get("ShakeThreshold", 1.5);
            CustomVoice = Preferences.Get("CustomVoice", null);
            // CustomObjection is the storage key for the image path.
            CustomImage = Preferences.Get("CustomObjection", null);
            CustomBGM = Preferences.Get("CustomBGM", null);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Handlers run synchronously on the thread that called the setter, so a setter called
            // off the UI thread notifies them there.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
