using System;
using System.Net;

// WebClient whose requests give up after the given timeout (milliseconds).
public class EpicWebClient : WebClient {
	private readonly int timeout;

	public EpicWebClient(int timeout) {
		this.timeout = timeout;
	}

	protected override WebRequest GetWebRequest(Uri address) {
		WebRequest request = base.GetWebRequest(address);
		request.Timeout = timeout;
		HttpWebRequest http = request as HttpWebRequest;
		if (http != null) {
			http.ReadWriteTimeout = timeout;
		}
		return request;
	}
}
