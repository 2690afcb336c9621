namespace ObjectionApp.Service
{
	/// <summary>
	/// 本地服务器。App.LocalServer 的类型；目前没有任何代码调用它的成员。
	/// </summary>
	public class LocalHttpServer
	{
	}
}
