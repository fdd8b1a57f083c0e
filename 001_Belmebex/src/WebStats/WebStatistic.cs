using System;
using System.Windows.Forms;
using System.Net;


namespace Belmebex.WebStats
{
	/// <summary>
	/// Sends fire-and-forget requests and ignores any WebException, so a failed request is never
	/// reported to the caller.
	/// </summary>
	public class WebStatistic : WebRequest
	{
		static HttpWebRequest request;

		public static void PostStatisticsData(string uri)
		{
			try
			{
				request = (HttpWebRequest)WebRequest.Create(uri);

				request.BeginGetResponse(new AsyncCallback(FinishWebRequest), null);
			}
			catch(System.Net.WebException) { }
		}


		/// <summary>
		/// Runs on a thread-pool thread and closes the response only to release the connection.
		/// </summary>
		static void FinishWebRequest(IAsyncResult result)
		{
			try
			{
				request.EndGetResponse(result).Close();
			}
			catch(System.Net.WebException) { }
		}
	}
}
