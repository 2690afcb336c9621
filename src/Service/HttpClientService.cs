/*
 * Sends GET requests to the objection server through one static HttpClient. Each method throws on
 * a non-success status and deserializes the JSON body into its model.
 */
using System.Net.Http.Json;
using System;
using System.Text.Json;
using ObjectionApp.Model;
using Microsoft.Maui.Networking;

namespace ObjectionApp.Service
{
	public class HttpClientService
	{
		/// <summary>
		/// The base address is read once, when the class is first used.
		/// </summary>
		static HttpClient sharedClient = new()
		{
			// OBJECTION_API_URL points the app at another server, such as a local stand-in.
			BaseAddress = new Uri(Environment.GetEnvironmentVariable("OBJECTION_API_URL") ?? "https://api.objection-server.example"),
		};

		// 请求“版本模块”
		public static async Task<ObjectionVersionModel> GetVersionAsync()
		{
			try
			{
				using HttpResponseMessage versionResponse = await sharedClient.GetAsync("objectionapp/getversion");
				versionResponse.EnsureSuccessStatusCode();
				string jsonContent = await versionResponse.Content.ReadAsStringAsync();
				return JsonSerializer.Deserialize<ObjectionVersionModel>(jsonContent);
			}
			catch (HttpRequestException)
			{
				// EnsureSuccessStatusCode also throws HttpRequestException, so an error status
				// ends here as null; a JsonException or timeout still propagates.
				return null;
			}
		}

		// 请求“Total”模块
		public static async Task<ObjectionTotalModel> Addtotalinstalled()
		{
			try
			{
				using HttpResponseMessage countResponse = await sharedClient.GetAsync("objectionapp/addtotalinstalled");
				countResponse.EnsureSuccessStatusCode();
				string jsonContent = await countResponse.Content.ReadAsStringAsync();
				return JsonSerializer.Deserialize<ObjectionTotalModel>(jsonContent);
			}
			catch (HttpRequestException)
			{
				return null;
			}
		}

	}

}
