/*
 * Posts signed, form-encoded commands on a thread-pool worker and decodes the reply into a typed
 * result. It tries each host in turn until one gives a non-empty body that decodes. The body
 * carries the command id, app id, channel id, JSON data and an MD5 sign. The sign is computed over
 * the same fields plus the sign key, and the key itself is not sent. The worker fills in Result
 * and Error, sets IsDone and then raises the callback through a coroutine. When a WebException
 * carries a response body that decodes, that body still reaches the caller as the Result.
 */
using Albenor.Commons.Bundles;
using Albenor.Commons.Execution;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Albenor
{
	public class AsyncHttpClient
	{
		private class HttpAsyncResult<T> : AsyncResult<T>
		{
			public HttpAsyncResult() : base()
			{
			}

			public override void RaiseOnCallback()
			{
				// The base callback runs inside a coroutine started by Executors, so listeners are
				// not called directly on the thread-pool worker that finished the request.
				Executors.RunOnCoroutineNoReturn(this.DoCallback());
			}

			protected IEnumerator DoCallback()
			{
				base.RaiseOnCallback();
				yield break;
			}
		}
		/// <summary>
		/// One instance is shared by every client and worker thread, which is why each ComputeHash
		/// call is wrapped in lock(md5).
		/// </summary>
		protected static MD5 md5 = new MD5CryptoServiceProvider();

		private int appId;
		private int channelId;

		private string signKey;
		private string service = "service";
		private string acceptLanguage = "zh-cn";

		private List<string> hosts = new List<string>();
		public AsyncHttpClient(String[] hosts, int appId, int channelId, string signKey)
			: this(hosts, appId, channelId, signKey, null)
		{
		}

		public AsyncHttpClient(String[] hosts, int appId, int channelId, string signKey, string acceptLanguage)
		{
			this.hosts.AddRange(hosts);
			this.appId = appId;
			this.channelId = channelId;
			this.signKey = signKey;
			// A null or empty language falls back to the same default as the field initializer.
			this.acceptLanguage = (String.IsNullOrEmpty(acceptLanguage)) ? "zh-cn" : acceptLanguage;
		}

		protected String ConvertPostParams(int commandId, Dictionary<String, object> parameters)
		{
			string data = parameters != null ? SimpleJson.SimpleJson.SerializeObject(parameters) : String.Empty;
			// The signed string ends in key=signKey with data unescaped. The sent string replaces
			// that pair with sign=… and escapes data, so the receiver must rebuild the unescaped
			// form to check it. Null parameters give an empty data value.
			String args = String.Format("commandId={0}&appId={1}&channelId={2}&data={3}&key={4}", commandId, appId, channelId, data, signKey);
			String sign;
			lock (md5)
			{
				// Produces the 32-character lowercase hex form of the 16-byte hash, with
				// BitConverter's dashes removed.
				sign = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(args)))
						.Replace("-", String.Empty).ToLower();
			}
			return String.Format("commandId={0}&appId={1}&channelId={2}&data={3}&sign={4}", commandId, appId, channelId, Uri.EscapeDataString(data), sign);
		}

		protected String GetUrl(int commandId, int index)
		{
			// Index wraps over the hosts: with two hosts, index 0 picks the first and index 3
			// picks the second. An empty host list makes the modulo throw.
			return String.Format("http://{0}/{1}/{2}/{3}/{4}", hosts[index % hosts.Count], service, commandId, appId, channelId);
		}

		protected String ReadJson(WebResponse response)
		{
			// A null response comes from a WebException without one; a Content-Length of 0 means
			// there is nothing to read.
			if (response == null || response.ContentLength == 0)
			{
				return String.Empty;
			}
			using (Stream stream = response.GetResponseStream())
			using (MemoryStream body = new MemoryStream())
			{
				byte[] chunk = new byte[8192];
				// A Content-Length of -1 (unknown) reads to the end of the stream; otherwise
				// reading stops after exactly that many bytes.
				long remaining = response.ContentLength < 0 ? long.MaxValue : response.ContentLength;
				int read;
				while (remaining > 0 && (read = stream.Read(chunk, 0, (int)Math.Min(chunk.Length, remaining))) > 0)
				{
					body.Write(chunk, 0, read);
					remaining -= read;
				}

				return Encoding.UTF8.GetString(body.ToArray());
			}
		}
		public IAsyncResult<T> Post<T>(int commandId, Dictionary<String, object> parameters)
		{
			return Post<T>(commandId, parameters, new JsonDecoder<T>());
		}

		public IAsyncResult<T> Post<T>(int commandId, Dictionary<String, object> parameters, IDecoder<T> decoder)
		{
			// Returned to the caller at once; the worker fills it in and signals completion later.
			HttpAsyncResult<T> response = new HttpAsyncResult<T>();

			ThreadPool.QueueUserWorkItem((object state) =>
			{
				HttpAsyncResult<T> httpState = (HttpAsyncResult<T>)state;
				try
				{
					// The host position currently being tried, passed to GetUrl.
					int index = 0;

					do
					{
						try
						{
							string url = GetUrl(commandId, index);

							WebRequest request = WebRequest.Create(url);
							request.Method = "POST";
							request.Headers.Add("Accept-Language", acceptLanguage);
							byte[] body = Encoding.UTF8.GetBytes(ConvertPostParams(commandId, parameters));
							request.ContentType = "application/x-www-form-urlencoded";
							request.ContentLength = body.Length;

							using (Stream stream = request.GetRequestStream())
							{
								stream.Write(body, 0, body.Length);
							}

							using (WebResponse webResponse = request.GetResponse())
							{
								String json = ReadJson(webResponse);
								if (String.IsNullOrEmpty(json))
								{
									// An empty body counts as a failure, so the catch below moves
									// on to the next host.
									throw new Exception();
								}

								// A decode exception here is caught like a network failure and
								// also triggers the next host.
								httpState.Result = decoder.Decode(json);
								httpState.Error = null;
							}

							break;
						}
						catch (Exception e)
						{
							// With three hosts, failures at index 0 and 1 move on, while a failure
							// at index 2 is rethrown to the outer handlers.
							if (index >= hosts.Count - 1)
							{
								throw e;
							}
							index++;
						}
					} while (index <= hosts.Count - 1);
				}
				catch (WebException ex)
				{
					// Reads the error response body, if any, before closing it; ReadJson returns
					// empty for a null response.
					string json = ReadJson(ex.Response);
					if (ex.Response != null)
					{
						ex.Response.Close();
					}
					if (!String.IsNullOrEmpty(json))
					{
						try
						{
							// A decodable error body becomes the Result, and Error is not assigned
							// on this path.
							httpState.Result = decoder.Decode(json);
						}
						catch (Exception)
						{
							httpState.Result = default(T);
							httpState.Error = String.IsNullOrEmpty(ex.Message) ? "WebException" : ex.Message;
						}
					}
					else
					{
						httpState.Result = default(T);
						httpState.Error = String.IsNullOrEmpty(ex.Message) ? "WebException" : ex.Message;
					}
				}
				catch (Exception e)
				{
					httpState.Result = default(T);
					httpState.Error = String.IsNullOrEmpty(e.Message) ? "Exception" : e.Message;
				}
				finally
				{
					// Runs on every path, success or failure, so the caller always gets exactly
					// one completion and callback.
					httpState.IsDone = true;
					httpState.RaiseOnCallback();
				}
			}, response);

			return response;
		}
	}
}
