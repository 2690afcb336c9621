/*
 * Copies picked media into the app data directory and clears it again. SaveFileAsync writes a
 * stream to a file there and returns its full path. Each delete method removes its preference
 * keys, then deletes every top-level file in that directory with an extension from its list. Files
 * are therefore matched by type rather than by the stored paths.
 */
using Microsoft.Maui.Storage;

namespace ObjectionApp.Service
{
	public class FileHelperService
	{
		public async Task<string> SaveFileAsync(Stream fileStream, string fileName)
		{
			var storageDir = FileSystem.Current.AppDataDirectory;
			var targetFilePath = Path.Combine(storageDir, fileName);

			// File.Create replaces any existing file with this name, so saving twice under one
			// name keeps only the last copy.
			using var outputStream = File.Create(targetFilePath);
			await fileStream.CopyToAsync(outputStream);

			return targetFilePath;
		}

		public void DeleteAllMediaFiles()
		{
			Preferences.Remove("CustomObjection");
			Preferences.Remove("CustomVoice");
			Preferences.Remove("CustomBGM");

			var dir = FileSystem.Current.AppDataDirectory;
			foreach (var extension in new[] { "*.mp3", "*.wav", "*.flac", "*.png", "*.jpg", "*.jpeg", "*.gif" })
			{
				foreach (var file in Directory.GetFiles(dir, extension))
				{
					File.Delete(file);
				}
			}
		}
		public void DeleteImageFiles(){
			Preferences.Remove("CustomObjection");

			var dir = FileSystem.Current.AppDataDirectory;
			foreach (var extension in new[] { "*.png", "*.jpg", "*.jpeg", "*.gif" })
			{
				foreach (var file in Directory.GetFiles(dir, extension))
				{
					File.Delete(file);
				}
			}
		}
		public void DeleteVoiceFiles(){
			Preferences.Remove("CustomVoice");

			var dir = FileSystem.Current.AppDataDirectory;
			foreach (var extension in new[] { "*.mp3", "*.wav", "*.flac" })
			{
				foreach (var file in Directory.GetFiles(dir, extension))
				{
					File.Delete(file);
				}
			}
		}
		

	}
}
