/*
 * Carries a project tag as the work item for the apply thread pool.
 */
namespace Replica
{
	class ApplyMessage
	{
		public string Tag;
		public ApplyMessage(string pTag)
		{
			Tag = pTag;
		}
	}
}
