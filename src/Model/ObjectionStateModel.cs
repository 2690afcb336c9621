using System.Net.Http;
using System.Text.Json;
namespace ObjectionApp.Model
{
	public class ObjectionStateModel
	{

		public string currentVersion { get; set; } = "10";
		public string currentDisplayVersion { get; set; } = "3.0";

		//断晃动阈值
		public double shakeThreshold { get; set; }
		public double magnitude { get; set; } = 1;
		//设置的秒数
		public int adjourn { get; set; }
		//是否允许晃动切换图片
		public bool allowShakeImage { get; set; }
		//自定义图片路径
		public string customImage { get; set; }
		// 自定义语音路径
		public string customVoice { get; set; }
		// 背景音乐路径
		public string customBgm { get; set; }

		public bool appStart { get; set; }
		public int roleSet { get; set; }
		public int roleLanguageState { get; set; }
		public int voiceStyleState { get; set; }
		public int bgmSetState { get; set; }
		public int objectionPlayingState { get; set; }
		//是否替换显示文本
		public bool replaceText { get; set; }

		/// <summary>
		/// Every construction writes currentVersion to preferences, so the stored value always
		/// matches this build's default.
		/// </summary>
		public ObjectionStateModel(){
			Preferences.Set("CurrentVersion", currentVersion);
			// Read with the same default as the "禁用抖动特效" switch on SettingsPage, so a fresh
			// install shakes the bubble and shows the switch off.
			allowShakeImage = Preferences.Get("AllowShakeImage", false);
			replaceText = Preferences.Get("ReplaceText", false);
		}
		
	}
}
