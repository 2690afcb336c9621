namespace ObjectionApp.Model
{
	/// <summary>
	/// 安装统计的返回结果，State 为 "ok" 时表示计数成功。
	/// </summary>
	public class ObjectionTotalModel
	{
		public string State { get; set; }
	}
}
