using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Threading;

// Downloads a file over HTTP into a local file on a worker thread, going on from the end of a partial
// local file (Range header). The constructor asks the server for the file size (HEAD); a failure there
// or in the download is left in Exception. Callers poll Working and LocalFileSize from coroutines.
public class HttpResumableFileDownload {
	private const int TIMEOUT = 10000;
	private const int BUFFER_SIZE = 16 * 1024;

	private readonly Uri uri;
	private readonly string localFileName;
	private volatile bool working;
	private volatile Exception exception;
	private long localFileSize;
	private long remoteFileSize = -1;

	public HttpResumableFileDownload(string remoteFileName, string localFileName) {
		this.localFileName = localFileName;
		try {
			uri = new Uri(remoteFileName);
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(localFileName)));
			FileInfo fileInfo = new FileInfo(localFileName);
			localFileSize = fileInfo.Exists ? fileInfo.Length : 0;
			HttpWebRequest request = createRequest();
			request.Method = "HEAD";
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
				remoteFileSize = response.ContentLength;
			}
			working = true;
		} catch (Exception e) {
			exception = e;
		}
	}

	// True from construction until the download has ended (or the constructor failed).
	public bool Working {
		get { return working; }
	}

	public Exception Exception {
		get { return exception; }
	}

	// Bytes in the local file so far.
	public long LocalFileSize {
		get { return Interlocked.Read(ref localFileSize); }
	}

	// Size of the remote file, -1 while the server has not told it.
	public long RemoteFileSize {
		get { return Interlocked.Read(ref remoteFileSize); }
	}

	public IEnumerator download() {
		if (exception != null) {
			working = false;
			yield break;
		}
		working = true;
		Thread thread = new Thread(run);
		thread.IsBackground = true;
		thread.Start();
		while (working) {
			yield return null;
		}
	}

	private HttpWebRequest createRequest() {
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
		request.Timeout = TIMEOUT;
		request.ReadWriteTimeout = TIMEOUT;
		return request;
	}

	private void run() {
		try {
			FileInfo fileInfo = new FileInfo(localFileName);
			long offset = fileInfo.Exists ? fileInfo.Length : 0;
			long remote = RemoteFileSize;
			Interlocked.Exchange(ref localFileSize, offset);
			// A file as long as the remote one or longer is another version: it is fetched again.
			if (remote >= 0 && offset >= remote) {
				offset = 0;
			}
			HttpWebRequest request = createRequest();
			if (offset > 0) {
				request.AddRange(offset);
			}
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
				// A server that ignores the range sends the whole file: it is then written from the start.
				bool resumed = offset > 0 && response.StatusCode == HttpStatusCode.PartialContent;
				if (!resumed) {
					offset = 0;
				}
				if (response.ContentLength >= 0) {
					Interlocked.Exchange(ref remoteFileSize, offset + response.ContentLength);
				}
				using (Stream input = response.GetResponseStream())
				using (FileStream output = new FileStream(localFileName, resumed ? FileMode.Append : FileMode.Create, FileAccess.Write)) {
					Interlocked.Exchange(ref localFileSize, offset);
					byte[] buffer = new byte[BUFFER_SIZE];
					int n;
					while ((n = input.Read(buffer, 0, buffer.Length)) > 0) {
						output.Write(buffer, 0, n);
						Interlocked.Add(ref localFileSize, n);
					}
				}
			}
		} catch (Exception e) {
			exception = e;
		} finally {
			working = false;
		}
	}
}
