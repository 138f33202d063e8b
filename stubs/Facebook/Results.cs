// Stand-in for the Facebook SDK's result types (Facebook.Unity.IResult and its kinds): one plain result object carries what the FB stand-in answers.
using UnityEngine;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IPayResult : IResult
	{
	}

	internal class FBResult : IGraphResult, ILoginResult, IPayResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public Texture2D Texture { get; set; }
	}
}
