/*
 * Declares a result that carries a Status, and a callback typed to receive one.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result {

		Status getStatus();

	}

	public interface ResultCallback<R> where R : Result {

		void onResult(R result);

	}
}
