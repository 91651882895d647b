using System;

namespace TrainzDownloaderPro
{
	/// <summary>
	/// Describes a problem reported for an asset.
	/// </summary>
	public class ProblemAsset
	{
		private string _kuid;
		private string _problem;
		private string _type;
		private bool _isMissing=false;

		public string Kuid
		{
			get{return _kuid;}
			set{_kuid=value;}
		}

		public string Problem
		{
			get{return _problem;}
			set{_problem=value;}
		}
		
		/// <summary>
		/// True whenever the word "missing" appears anywhere in the line.
		/// </summary>
		public bool isMissing
		{
			get{return _isMissing;}
		}
		public string Type
		{
			get{return _type;}
		}

		public ProblemAsset(string line)
		{
		//		session_chuckanut_run &lt;missing and required relationship antecedent asset (&lt;kuid:400044:1020&gt;) was not found>
		//		haulage_jockey_loads_01 &lt;missing and required consist asset (&lt;kuid:400044:100020&gt;) was not found>
		//		haulage_jockey_loads_02 &lt;missing and required consist asset (&lt;kuid:400044:100021&gt;) was not found>


			_isMissing = line.IndexOf("missing")>-1;

			// IndexOf returns -1 when absent, so pos becomes 5 and the check below cannot catch
			// it; posEnd>pos is what guards the cut.
			int pos = line.IndexOf("(&#60;")+6;
			int posEnd = line.IndexOf("&#62;)");
			if(pos>-1 && posEnd>pos)
			{
				_kuid = line.Substring(
					pos, // pos has been increased by the length of the search string
					posEnd-pos);
				if(_kuid.StartsWith("kuid:"))
				{
					// Removes the "kuid:" prefix, e.g. "kuid:400044:1020" becomes "400044:1020".
					_kuid = _kuid.Substring(5);
				}
			}
			// Reads the word between "required " and " asset", e.g. "consist".
			_type = ParserHelper.FindStringBetween(line, "required ", " asset", 0);
			_problem = line;
			// Numeric entities are dropped, not decoded, so the angle brackets vanish from the
			// text.
			_problem = _problem.Replace("&#60;", "");
			_problem = _problem.Replace("&#61;","");
			_problem = _problem.Replace("&#62;","");
			_problem = _problem.Replace("&#63;","");


		}

		public override string ToString()
		{
			return _type+"  kuid:"+_kuid;
		}
	}
}
