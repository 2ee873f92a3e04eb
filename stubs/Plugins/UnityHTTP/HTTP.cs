// Replaces UnityHTTP (Simon Wittber, namespace HTTP): a real request through System.Net.Http; the response and the callback arrive on the main thread in a later frame.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
	public class Response
	{
		public int status;
		public string Text = "";
	}

	public class Request
	{
		public delegate void ProcessRequestDelegate(Request request);

		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public string method;
		public string uri;
		public bool isDone;
		public Response response;
		public Exception exception;

		Task<Response> task;
		ProcessRequestDelegate callback;

		public Request(string method, string uri)
		{
			this.method = method;
			this.uri = uri;
		}

		public void Send(ProcessRequestDelegate callback)
		{
			this.callback = callback;
			isDone = false;
			task = Fetch();
			Engine.OnFrame += Poll;
		}

		async Task<Response> Fetch()
		{
			using (HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), uri))
			using (HttpResponseMessage res = await client.SendAsync(msg).ConfigureAwait(false))
				return new Response { status = (int)res.StatusCode, Text = await res.Content.ReadAsStringAsync().ConfigureAwait(false) };
		}

		// A failed request answers status 0 with empty text and keeps the error in `exception`.
		void Poll()
		{
			if (!task.IsCompleted) return;
			Engine.OnFrame -= Poll;
			if (task.IsCompletedSuccessfully) response = task.Result;
			else
			{
				exception = task.Exception != null ? task.Exception.GetBaseException() : new TaskCanceledException();
				response = new Response();
				Debug.LogWarning("HTTP " + method + " " + uri + " failed: " + exception.Message);
			}
			isDone = true;
			if (callback != null) callback(this);
		}
	}
}
