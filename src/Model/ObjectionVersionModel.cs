namespace ObjectionApp.Model
{
	/// <summary>
	/// 服务器返回的版本与公告信息。属性名即 JSON 字段名（System.Text.Json 区分大小写）。
	/// </summary>
	public class ObjectionVersionModel
	{
		public string Version { get; set; }
		public string Description { get; set; }
		public string DownloadLink { get; set; }
		// 公告开关，"1" 为显示
		public string Notice { get; set; }
		public string NoticeTitle { get; set; }
		public string Content { get; set; }
		public string ButtonYes { get; set; }
		// 公告链接，"1" 为无链接
		public string Link { get; set; }
	}
}
