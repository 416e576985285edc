/*
 * Steps through the pages of a ComicsBook, which is given directly or loaded by id. Each Next call
 * advances one page and exposes it through GetPage. Once the last page is passed, the session
 * stays complete and later Next calls return false.
 */
using System.Runtime.CompilerServices;
using Weldavo.Core;
using Weldavo.Core.Extensions;
using UnityEngine;
using UnityEngine.Assertions;

namespace Comics
{
	public class ComicsBookSession
	{
		private ComicsBook _book;
		private bool _completed = false;
		private int _current = -1;
		private ComicsPage _page;

		/// <summary>
		/// Если был пропущен (нажатие на кнопку "Пропустить"), то Skiped=True
		/// </summary>
		public bool Skiped = false;

		public ComicsBookSession(ComicsBook book)
		{
			_book = book;
		}

		public ComicsBookSession(string id)
		{
			var book = LoadComicsBook(id);
			
			_book = book;
		}
		
		public ComicsPage GetPage()
		{
			return _page;
		}

		private ComicsBook LoadComicsBook(string id)
		{
			// An id of "3" loads "Comics/[Comics] (3)", which matches the asset's default file
			// name pattern.
			return ResourcesProxy.Load<ComicsBook>($"Comics/[Comics] ({id})");
		}

		public bool IsComplete()
		{
			return _completed;
		}

		/// <summary>
		/// The index starts at -1, so the first call shows page 0. An empty book completes on that
		/// first call.
		/// </summary>
		public bool Next()
		{
			if (_completed) return false;

			_current++;

			if (_current > _book.Pages.Count - 1)
			{
				_completed = true;
				return false;
			}

			_page = _book.Pages[_current];

			return true;
		}

		private void CompleteCurrentPage()
		{
			if(_page==null) return;
			CompletePage(_page);
		}

		private void CompletePage(ComicsPage comicsPage)
		{
			_page = null;
		}

		/// <summary>
		/// Clears the current page, so GetPage returns null until the next Next call. It does not
		/// mark the session complete.
		/// </summary>
		public void Complete()
		{
			CompleteCurrentPage();
		}
	}
}
