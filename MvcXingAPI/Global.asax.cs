namespace MvcXingAPI
{
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Routing;

    /// <summary> The site's start: registers the default route, Home/Index
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }
    }
}
