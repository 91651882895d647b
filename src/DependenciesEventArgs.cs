/*
 * Event arguments that hand a list of dependencies to handlers; DependencyChecker raises
 * FoundDependencies with its filtered list through them.
 */
using System;
using System.Collections;

namespace TrainzDownloaderPro
{
	public class DependenciesEventArgs : EventArgs
	{
		private ArrayList _dependencies;

		public DependenciesEventArgs(ArrayList dependencies)
		{
			_dependencies = dependencies;
		}

		public ArrayList Dependencies
		{
			get{return _dependencies;}
		}
	}
}
