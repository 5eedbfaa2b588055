/*
 * Pairs a URL for client-side fetching with a server-side function that returns items for a
 * ViewFilter; only the URL can be replaced after construction.
 */
using System;
using System.Collections.Generic;
using Fentevan.Data;

namespace Fentevan.Web.DataControls
{
    public sealed class FilteredSource<TSource>
    {
        public Url AjaxFetch { get; set; }

        public Func<ViewFilter, IEnumerable<TSource>> ServerFetch { get; private set; }

        public FilteredSource(Url ajaxFetch, Func<ViewFilter, IEnumerable<TSource>> serverFetch)
        {

            AjaxFetch = ajaxFetch;
            ServerFetch = serverFetch;
        }
    }
}
