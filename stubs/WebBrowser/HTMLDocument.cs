// Part of the stand-in for Internet Explorer's COM web browser (mshtml): the loaded page as the
// forms read it, documentElement.outerHTML and the frames collection. Pages are not rendered, so
// no page has frames and item throws, as it does for a page without frames.
using System;

namespace mshtml
{
	public interface IHTMLElement
	{
		string outerHTML { get; }
	}

	public interface HTMLDocument
	{
		IHTMLElement documentElement { get; }
	}

	public interface IHTMLDocument2
	{
		IHTMLFramesCollection2 frames { get; }
	}

	public interface IHTMLFramesCollection2
	{
		object item(ref object pvarIndex);
	}

	public interface IHTMLWindow2
	{
		IHTMLDocument2 document { get; }
	}

	public class HTMLDocumentClass : HTMLDocument, IHTMLDocument2, IHTMLElement, IHTMLFramesCollection2
	{
		private readonly string _html;

		public HTMLDocumentClass(string html)
		{
			_html = html;
		}

		public IHTMLElement documentElement
		{
			get { return this; }
		}

		public string outerHTML
		{
			get { return _html; }
		}

		public IHTMLFramesCollection2 frames
		{
			get { return this; }
		}

		public object item(ref object pvarIndex)
		{
			throw new ArgumentException("The page has no frame " + pvarIndex + ".");
		}
	}
}
