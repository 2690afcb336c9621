using System.Net.Http;
using System.Text.Json;
using ObjectionApp.ViewModels;
namespace ObjectionApp.Model
{
	public class ObjectionModel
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
		public string customBGM { get; set; }

		/// <summary>
		/// Every construction writes currentVersion to preferences, so the stored value always
		/// matches this build's default.
		/// </summary>
		public ObjectionModel(){
			Preferences.Set("CurrentVersion", currentVersion);
			// The shake-to-switch-image option defaults to on until the user saves a value.
			allowShakeImage = Preferences.Get("AllowShakeImage", true);
		}
		
	}
}
