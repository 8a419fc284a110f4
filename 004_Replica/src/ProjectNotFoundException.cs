/*
 * Thrown when the original rejects the project tag or the stamp request.
 */
using System;

namespace Replica
{
	class ProjectNotFoundException : Exception
	{
		public override string ToString()
		{
			return "Project with this tag not found";
		}
	}
}
