/*
 * Sends a fire-and-forget HTTP request to a statistics URI, discards the response and ignores
 * network failures.
 */
using System;
using System.Windows.Forms;
using System.Net;


namespace Belmebex.WebStats
{
	public class WebStatistic : WebRequest
	{
		public static void PostStatisticsData(string uri)
		{
			try
			{
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);

				// Returns at once; the request is passed as state so the callback can end it.
				req.BeginGetResponse(new AsyncCallback(FinishWebRequest), req);
			}
			catch(System.Net.WebException) { }
		}


		/// <summary>
		/// Closes the response to release the connection; a WebException here is swallowed as well.
		/// </summary>
		static void FinishWebRequest(IAsyncResult result)
		{
			try
			{
				((HttpWebRequest)result.AsyncState).EndGetResponse(result).Close();
			}
			catch(System.Net.WebException) { }
		}
	}
}
