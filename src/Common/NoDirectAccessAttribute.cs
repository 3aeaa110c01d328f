using System;
using System.Web.Mvc;
using System.Web.Routing;

namespace TestSystem.Common
{
    //redirects to home when the page is not opened from a link of this site

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class NoDirectAccessAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Any request whose referrer is missing or comes from another host is sent to Home/Index
        /// instead of running the action.
        /// </summary>
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Only the host is compared, so a referrer on the same host with another port or
            // scheme still passes.
            if (filterContext.HttpContext.Request.UrlReferrer == null ||
                filterContext.HttpContext.Request.Url.Host != filterContext.HttpContext.Request.UrlReferrer.Host)
            {
                // The empty area keeps the redirect out of any current area.
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary(new { controller = "Home", action = "Index", area = "" }));
            }
        }
    }
}
