// Stand-in for the image downloader (no network here): nothing is downloaded; an image already in the local image folder (images/ under Application.persistentDataPath) counts as cached and is loaded at once.
using System;
using System.IO;
using UnityEngine;

namespace pririto.net
{
	/// <summary>
	/// The callback is for a finished download, so it is never called here; a cached image is ready
	/// (imageTexture set, completed true) as soon as the request is made.
	/// </summary>
	public class ImageRequest
	{
		public Texture2D imageTexture;
		public bool completed;

		private readonly string localPath;

		public string PathToDownloadedImage
		{
			get { return localPath; }
		}

		public ImageRequest(string url, string fileName, Action<Texture2D> onImageLoaded, bool notifyWhenLoaded, bool forceDownload, bool keepLocal)
		{
			localPath = LocalPath(fileName);
			if (File.Exists(localPath))
			{
				imageTexture = new Texture2D();
				imageTexture.name = fileName;
				completed = true;
			}
			else
			{
				Debug.Log("ImageRequest: " + url + " not downloaded (no network)");
			}
		}

		public static bool ImageInLocal(string fileName)
		{
			return File.Exists(LocalPath(fileName));
		}

		private static string LocalPath(string fileName)
		{
			return Path.Combine(Application.persistentDataPath, "images", fileName);
		}
	}
}
