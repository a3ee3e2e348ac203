/*
 * Contract for reporting a long operation's progress and text, and for polling whether the user is
 * aborting it.
 */
namespace JALLELIX.Evnotia.WinControls
{
	public interface IProgressCallback
	{
		void Begin(long minimum, long maximum);
		void Begin();
		void SetText(string text);
		void StepTo(long val);
		void Increment(long val);
		bool IsAborting {get;}
		void End();
	}
}
