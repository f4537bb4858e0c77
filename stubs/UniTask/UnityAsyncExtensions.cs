// Stand-in for the UniTask package (namespace Cysharp.Threading.Tasks): awaiting a UnityWebRequest's
// SendWebRequest() gives the request once it is done; a failed request throws UnityWebRequestException, as
// UniTask does.
using System;
using UnityEngine.Networking;

namespace Cysharp.Threading.Tasks
{
    public class UnityWebRequestException : Exception
    {
        public UnityWebRequest UnityWebRequest { get; }

        public UnityWebRequestException(UnityWebRequest request)
            : base(request.error ?? request.result.ToString()) => UnityWebRequest = request;
    }

    public static class UnityAsyncExtensions
    {
        public static UniTask<UnityWebRequest>.Awaiter GetAwaiter(this UnityWebRequestAsyncOperation asyncOperation)
        {
            var promise = new UniTaskPromise<UnityWebRequest>();
            asyncOperation.completed += _ =>
            {
                var request = asyncOperation.webRequest;
                if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError
                    || request.result == UnityWebRequest.Result.DataProcessingError)
                    promise.SetException(new UnityWebRequestException(request));
                else
                    promise.SetResult(request);
            };
            return new UniTask<UnityWebRequest>(promise).GetAwaiter();
        }
    }
}
