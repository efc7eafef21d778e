/*
 * Downloads a list of files over HTTP with up to four worker threads that take indexes from a
 * shared queue. Each worker resumes a partial temp file with a Range request, checks the size and
 * SHA-1 digest, and renames the temp file to its destination. Run validates the parallel lists,
 * sums the sizes for progress, and starts the workers; a static instance allows only one
 * downloader at a time. Each worker reports to FinishWorker, and when the last one stops, a
 * failure hands a restart action to onRetry, otherwise onFinish runs and IsDone is set.
 */
namespace Penguin.Loader
{
    using SelmeVel;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Security.Cryptography;
	using Penguin;
	using UnityEngine;

	public class Downloader : IAsyncOperation
	{
		/// <summary>
		/// 並列ダウンロード数
		/// </summary>
		private const int NumWorker = 4;

		/// <summary>
		/// The single active instance. Run sets it, and it is cleared on success in FinishWorker
		/// and by AbortDownloader; while it is non-null, Run throws.
		/// </summary>
		private static Downloader downloaderInst;

		private readonly object lockobj = new object();
		private Stopwatch stopwatch = new Stopwatch();
		private IList<string> urlList;
		private IList<string> filePathList;
		private IList<byte[]> digestList;
		private IList<long> fileSizeList;
		private Action onFinish;
		private Action<Action> onRetry;

		private long totalFileSize;
		private Worker[] workers;

		/// <summary>
		/// Number of workers that have not yet reported to FinishWorker; it is reset to the worker
		/// count on start and on each retry.
		/// </summary>
		private int numRunning;
		/// <summary>
		/// Set when any worker fails; while it is set, GetQueueIndex returns -2, so the other
		/// workers take no new items.
		/// </summary>
		private bool errorFlag;
		
		/// <summary>
		/// Next list index to hand out. It grows past urlList.Count once the list is used up, and
		/// GetQueueIndex maps those values to -1.
		/// </summary>
		private int queueFrontIndex;
		
		private int errorCounter;
		private int retryCounter;

		/// <summary>
		/// constructor -- private
		/// </summary>
		Downloader(IList<string> urlList, IList<string> filePathList, IList<byte[]> digestList, IList<long> fileSizeList, long totalFileSize, Action onFinish, Action<Action> onRetry)
		{
			this.urlList = urlList;
			this.filePathList = filePathList;
			this.digestList = digestList;
			this.fileSizeList = fileSizeList;
			this.totalFileSize = totalFileSize;
			this.onFinish = onFinish;
			this.onRetry = onRetry;
		}

		/// <summary>
		/// API IAsyncOperation.IsDone
		/// </summary>
		public bool IsDone { get; private set; }

		/// <summary>
		/// API IAsyncOperation.Progress
		/// </summary>
		public float Progress
		{
			get
			{
				if(IsDone) {
					return 1.0f;
				}
				
				// A total of 0 means some file size was unknown, so progress falls back to
				// finished file counts. The +1 in the divisor keeps the value below 1 until
				// IsDone; for example, 3 of 3 files gives 3/4 = 0.75.
				if(this.totalFileSize == 0) {
					int receivedCounter = 0;
					foreach(var x in this.workers) {
						if(x != null) {
							receivedCounter += x.ReceivedCounter;
						}
					}
					
					return (float)receivedCounter / (this.urlList.Count + 1);
				} else {
					long receivedSize = 0;
					foreach(var x in this.workers) {
						if(x != null) {
							receivedSize += x.ReceivedSize;
						}
					}
					
					return (float)(receivedSize / (double)(this.totalFileSize + 1));
				}
			}
		}

		/// <summary>
		/// step API : 開始と終了を含む
		/// </summary>
		public static Downloader Run(IList<string> urlList, IList<string> filePathList, IList<byte[]> digestList, IList<long> fileSizeList, Action onFinish, Action<Action> onRetry)
		{
			if(urlList.Count == 0) {
				throw new Exception("urlList is empty");
			}
			if(urlList.Count != filePathList.Count) {
				throw new Exception("urlList and filePathList Count mismatch");
			}
			if(urlList.Count != digestList.Count) {
				throw new Exception("urlList and digestList Count mismatch");
			}
			if(urlList.Count != fileSizeList.Count) {
				throw new Exception("urlList and fileSizeList Count mismatch");
			}
			if (onRetry == null) {
				throw new Exception("onRetry is null");
			}
			if (onFinish == null) {
				throw new Exception("onFinish is null");
			}
			
			// fileSize総和より描画したいProgress
			long totalFileSize = 0;
			// Any zero size sets the total to 0 and stops summing, which switches Progress to file
			// counts. For example, sizes 100, 0, 50 give a total of 0; a negative size throws.
			foreach (var size in fileSizeList) {
				if(size < 0) {
					throw new Exception("invalid fileSizeList element");
				} else if(size == 0) {
					totalFileSize = 0;
					break;
				} else {
					totalFileSize += size;
				}
			}

			// This is checked after argument validation, so invalid arguments throw before the
			// singleton test.
			if (downloaderInst != null) {
				throw new Exception("parallel call is forbidden");
			}
			downloaderInst = new Downloader(urlList, filePathList, digestList, fileSizeList, totalFileSize, onFinish, onRetry);
			downloaderInst.stopwatch.Start();
			downloaderInst.StartWorkers();
			return downloaderInst;
		}
		
		/// <summary>
		/// cancel download
		/// </summary>
		public static void AbortDownloader()
		{
			// Clearing the instance allows a new Run; onFinish is not called and IsDone stays
			// false.
			if(downloaderInst != null) {
				downloaderInst.AbortWorkers();
				downloaderInst = null;
			}
		}

		/// <summary>
		/// Throws if the file still exists after deletion, so the File.Move that follows does not
		/// meet an existing destination.
		/// </summary>
		static void FileDelete(string path)
		{
			if (File.Exists(path)) {
				File.Delete(path);
				if (File.Exists(path)) {
					throw new Exception("File.Delete failure : " + path);
				}
			}
		}

		void AbortWorkers()
		{
			if (this.workers != null) {
				foreach (var worker in this.workers) {
					worker.Abort();
				}
			}
		}

		void StartWorkers()
		{
			// Never more workers than files; for example, 2 URLs start 2 workers.
			int numWorker = System.Math.Min(this.urlList.Count, NumWorker);
			this.workers = new Worker[numWorker];
			
			this.numRunning = numWorker;
			this.errorFlag = false;
			
			for(int i=0; i<numWorker; i++) {
				this.workers[i] = new Worker(this, i);
				this.workers[i].RunSubthread();
			}
		}

		/// <summary>
		/// Returns -2 after an error, -1 once every index has been handed out, and otherwise the
		/// next index. Workers treat any negative value as no more work.
		/// </summary>
		int GetQueueIndex()
		{
			if(this.errorFlag) {
				return -2;
			}
			
			int queueReturn;
			lock(this.lockobj) {
				queueReturn = this.queueFrontIndex;
				this.queueFrontIndex++;
			}
			
			return queueReturn < this.urlList.Count ? queueReturn : -1;
		}

		void FinishWorker(int workerIndex, bool isSuccess)
		{
			if(!isSuccess) {
				this.errorFlag = true;
			}

			// Only the last worker to report continues past this point and decides the outcome.
			this.numRunning -= 1;
			if(this.numRunning != 0) {
				return;
			}
			// The action given to onRetry reruns every existing worker. A worker that failed still
			// holds its queueIndex, so it resumes the same file first while the others continue
			// from the shared queue.
			if(this.errorFlag) {
				this.retryCounter++;
				onRetry(() => {
					int numWorker = this.workers.Length;
					this.numRunning = numWorker;
					this.errorFlag = false;
					for(int i=0; i<numWorker; i++) {
						this.workers[i].RunSubthread();
					}
				});
				return;
			}

			// The singleton is cleared before onFinish runs, so onFinish may start another Run;
			// IsDone becomes true only after onFinish returns.
			this.stopwatch.Stop();
			downloaderInst = null;
			this.onFinish();
			this.IsDone = true;
		}


		/// <summary>
		/// worker class
		/// </summary>
		class Worker
		{
			/// <summary>
			/// Volatile because Progress reads these fields while the worker thread writes them.
			/// ReceivedSize is the bytes of finished files plus the current temp file.
			/// </summary>
			public volatile int ReceivedCounter;
			public volatile int ReceivedSize;
			/// <summary>
			/// Sum of the expected sizes of files this worker has finished; it is the base for
			/// ReceivedSize.
			/// </summary>
			int finishedSize;
			Downloader master;
			int workerIndex;
			string url;
			string tmpFilePath;
			string destFilePath;
			byte[] expectedDigest;
			long expectedFileSize;
			Subthread.ThreadObject thread;
			/// <summary>
			/// -1 means no item is held. The index is kept on failure so that a retry resumes the
			/// same item.
			/// </summary>
			int queueIndex = -1;

			/// <summary>
			/// constructor
			/// </summary>
			public Worker(Downloader master, int workerIndex)
			{
				this.master = master;
				this.workerIndex = workerIndex;
			}
			
			public void Abort()
			{
				if(thread != null) {
					thread.Abort();
					thread = null;
				}
			}

			public void RunSubthread()
			{
				this.thread = Subthread.Run(() => {
					int state1 = 0; //接続Timeoutリトライ属性
					int state2 = 0; //読込Timeoutリトライ属性
					bool isSuccess = true;

					for(;;) {
						if(queueIndex < 0) {
							this.queueIndex = this.master.GetQueueIndex();
							state1 = 0;
							state2 = 0;
							if(0 <= queueIndex) {
								// A version query parameter is appended to each URL, and the temp
								// path is derived from the resolved destination.
								this.url = this.master.urlList[queueIndex] + "?v=" + Config.APP_VERSION;
								this.destFilePath = PathResolver.ResolveFullPath(this.master.filePathList[queueIndex]);
								this.expectedDigest = this.master.digestList[queueIndex];
								this.expectedFileSize = this.master.fileSizeList[queueIndex];
								this.tmpFilePath = PathResolver.GetTmpFilePath(this.destFilePath);
							}
						}
						if (queueIndex < 0) {
							break;
						}

						int ret = Download(state1, state2);
						if (ret == 0) {
							queueIndex = -1; //進捗管理キューのposを進める(Download直前に移動しない)
						} else {
							bool isFirstTry = false;
							// A second failure of the same kind ends the loop as a failure. For
							// example, a connect failure with state1 0 retries with state1 1 and a
							// longer timeout, and a second connect failure stops the worker; a
							// return of -1 stops at once.
							if (ret == 1) {
								isFirstTry = 0 == state1;
								state1++;
							} else if (ret == 2) {
								isFirstTry = 0 == state2;
								state2++;
							}
							if (!isFirstTry) {
								isSuccess = false;
								break;
							}
						}
					}
					// The returned action reports this worker's result to FinishWorker; the error
					// callback clears the thread reference and rethrows exceptions that escape the
					// body.
					return () => {
						this.thread = null; //メインスレッドで設定すべき
						this.master.FinishWorker(this.workerIndex, isSuccess);
					};
				}, (e) => {
					this.thread = null; //メインスレッドで設定すべき
					throw e;
				}, null);
			}

			// state1 : retry State against Handshake
			// state2 : retry State against ReadWriteTimeout
			//  return 0    : end  (that is break)
			//  return 1    : continue - not first time (that is  "state1++" )
			//  return 2    : continue - not first time (that is  "state2++" )
			//  return other: error (that is false)
			int Download(int state1, int state2)
			{
				// step records how far the attempt got so the catch block can map the failure: 1
				// is connecting, 2 is reading and the size check, and anything else (file open,
				// digest) aborts.
				bool isSHA1MissMatch = false;
				int step = 0;
				try{
					bool hasTmpFile = File.Exists(tmpFilePath);
					FileMode fileMode = hasTmpFile ? FileMode.OpenOrCreate : FileMode.Create;
					// An existing temp file is kept and extended for resuming; otherwise a new one
					// is created.
					using(FileStream tmpFile = new FileStream(tmpFilePath, fileMode, FileAccess.ReadWrite, FileShare.None, 8192)){
						long currentSize = 0;
						if (hasTmpFile) {
							currentSize = tmpFile.Seek(0, SeekOrigin.End);
						}

						//リクエスト設定
						HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(this.url);
						WebProxy proxy = Config.Proxy;
						if(proxy != null) {
							httpWebRequest.Proxy = proxy;
						}
						httpWebRequest.Headers.Set("X-AVALON-CHANNEL-ID", Config.APP_CHANNEL_ID);
						httpWebRequest.Headers.Set("X-AVALON-CHANNEL-NAME", Config.APP_CHANNEL_NAME);
						httpWebRequest.Headers.Set("X-PGAPP-VERSION", Config.APP_VERSION);
						// The connect timeout grows with state1: 3125<<3 = 25000 ms on the first
						// try, 50000 ms after one retry, capped at 3125<<5 = 100000 ms. The
						// read/write timeout follows state2 the same way and is capped at 300000
						// ms.
						httpWebRequest.Timeout = 3125 << (Mathf.Min(5, state1 + 3));
						httpWebRequest.ReadWriteTimeout = Mathf.Min(3125 << (Mathf.Min(7, state2 + 3)), 300000);
						httpWebRequest.ServicePoint.ConnectionLimit = 12;
						// A temp file smaller than the expected size requests only the remaining
						// bytes. A temp file that is not smaller, including any file when the
						// expected size is 0, is truncated and downloaded again.
						if (0 < currentSize) {
							if (currentSize < this.expectedFileSize) {
								httpWebRequest.AddRange((int)currentSize);
							} else {
								currentSize = 0;
								tmpFile.Seek(0, SeekOrigin.Begin);
								tmpFile.SetLength(0);
							}
						}

						//リクエスト発行
						step = 1;
						HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
						try{
							step = 2;
							// For a 206 response, the start offset is parsed from Content-Range;
							// for example, "bytes 500-999/1000" gives 500. It must lie between 0
							// and currentSize and not below currentSize, so in effect equal to it,
							// or the attempt fails at step 2.
							if (httpWebResponse.StatusCode == HttpStatusCode.PartialContent) {
								long partial = -1;
								string strContentRange = httpWebResponse.GetResponseHeader("Content-Range");
								if (strContentRange.StartsWith("bytes ")) {
									int endPos = strContentRange.IndexOf('-', 6);
									if(0 <= endPos && long.TryParse(strContentRange.Substring(6, endPos - 6), out partial)) {
										if (0 > (partial) || (partial) > currentSize) {
											partial = -1;
										}
									}
								}
								if (partial < 0) {
									throw new Exception("invalid Content-Range : " + strContentRange);
								} else if (partial < currentSize) {
									throw new Exception("unexpected Content-Range : " + strContentRange);
								}
							} else {
								// Any other status sends the full body, so a partial temp file is
								// discarded.
								if (0 < currentSize) {
									currentSize = 0;
									tmpFile.Seek(0, SeekOrigin.Begin);
									tmpFile.SetLength(0);
								}
							}

							Stream stream = httpWebResponse.GetResponseStream();
							byte[] buf = new byte[8192];
							for (;;) {
								// Updated before each read, so the last chunk only appears through
								// finishedSize once the file completes.
								this.ReceivedSize = this.finishedSize + (int)currentSize;
								int bytesLoaded = stream.Read(buf, 0, buf.Length);
								if (0 >= bytesLoaded) {
									break;
								}
								tmpFile.Write(buf, 0, bytesLoaded);
								currentSize += bytesLoaded;
							}

							// The size check is skipped when the expected size is 0.
							if (0 < this.expectedFileSize && currentSize != this.expectedFileSize) {
								throw new Exception(string.Format("file size mismatch : expected {0} actual {1}", this.expectedFileSize, currentSize));
							}

							step = 3;
							// A null digest skips the check. A mismatch throws at step 3, which
							// aborts, and the catch block deletes the temp file so a later retry
							// starts from zero.
							if (this.expectedDigest != null) {
								tmpFile.Seek(0, SeekOrigin.Begin);
								SHA1 sha1 = new SHA1CryptoServiceProvider();
								var actual = sha1.ComputeHash(tmpFile);
								if (!(this.expectedDigest.SequenceEqual(actual))) {
									isSHA1MissMatch = true;
									throw new Exception(string.Format("digest mismatch : expected {0} actual {1}", BitConverter.ToString(this.expectedDigest), BitConverter.ToString(actual)));
								}
							}
						} finally{
							httpWebResponse.Close();
						}
					}
					//最後にファイルが出来上がること＆既に存在している場合に正しく上書きさせること
					FileDelete(destFilePath);
					File.Move(tmpFilePath, destFilePath);

					// finishedSize feeds byte-based Progress and ReceivedCounter feeds count-based
					// Progress.
					this.finishedSize += (int)this.expectedFileSize;
					this.ReceivedCounter += 1;
					
					return 0;
				}
				catch(Exception) {
					if (isSHA1MissMatch) {
						this.ReceivedSize = this.finishedSize;
						FileDelete(tmpFilePath);
					}
					// Failures at step 1 or 2 can be retried, and the temp file is kept for
					// resuming unless the digest was wrong.
					switch(step) {
					case 1:  return 1; //continue
					case 2:  return 2; //continue
					default: return -1; //ABORT
					}
				}
			}
		}
	}
}
