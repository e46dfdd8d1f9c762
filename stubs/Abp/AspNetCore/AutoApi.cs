// Replaces Volo.Abp.AspNetCore.Mvc's auto API controllers (not served on NuGet): application services served over HTTP.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application;
using Volo.Abp.Application.Services;

namespace Volo.Abp.AspNetCore.Mvc
{
    /// <summary>
    /// Makes every registered application service class an MVC controller.
    /// </summary>
    public class ApplicationServiceControllerFeatureProvider : IApplicationFeatureProvider<ControllerFeature>
    {
        private readonly ApplicationServiceTypeList _types;

        public ApplicationServiceControllerFeatureProvider(ApplicationServiceTypeList types)
        {
            _types = types;
        }

        public void PopulateFeature(IEnumerable<ApplicationPart> parts, ControllerFeature feature)
        {
            foreach (TypeInfo type in _types.Select(t => t.GetTypeInfo()))
            {
                if (!feature.Controllers.Contains(type))
                {
                    feature.Controllers.Add(type);
                }
            }
        }
    }

    /// <summary>
    /// Builds the controllers (the application services) from the request's services, so the registration
    /// factory sets their ServiceProvider.
    /// </summary>
    public class ApplicationServiceControllerActivator : IControllerActivator
    {
        public object Create(ControllerContext context)
        {
            Type type = context.ActionDescriptor.ControllerTypeInfo.AsType();
            return context.HttpContext.RequestServices.GetRequiredService(type);
        }

        public void Release(ControllerContext context, object controller)
        {
        }
    }

    /// <summary>
    /// The routes of the application services:
    /// <c>/api/app/{service}[/{id}][/{action}]</c>, where service is the class name without "AppService" in
    /// kebab-case; the verb comes from the method name's first word (Get: GET, Update: PUT, Delete: DELETE, anything
    /// else: POST); action is the method name without "Async" and, when the first word is Get, Update, Delete,
    /// Insert or Create, without that word, in kebab-case (empty: no segment). A parameter named id goes in the
    /// route; the first complex parameter of a POST/PUT is the JSON body; all others bind from the query string.
    /// Methods of one service that would share verb and route get "by-{parameter names}" (id left out, joined by
    /// "-and-") added to the action; if that is still shared, "by-{parameter type names}".
    /// </summary>
    public class ApplicationServiceRouteConvention : IApplicationModelConvention
    {
        private static readonly string[] ActionlessWords = { "Get", "Update", "Delete", "Insert", "Create" };

        public void Apply(ApplicationModel application)
        {
            // Only classes deriving ApplicationService are routed here, and [RemoteService(false)]
            // is not read. ABP instead selects IRemoteService implementations and leaves out those
            // marked as disabled.
            foreach (ControllerModel controller in application.Controllers
                .Where(c => typeof(ApplicationService).IsAssignableFrom(c.ControllerType)))
            {
                string service = ToKebabCase(RemoveSuffix(controller.ControllerType.Name, "AppService"));
                controller.ControllerName = service;

                List<Route> routes = controller.Actions.Select(a => new Route(a)).ToList();
                Disambiguate(routes, r => ToKebabCase(string.Join("And", r.NamedParameters.Select(p => Pascal(p.ParameterName)))));
                Disambiguate(routes, r => ToKebabCase(string.Join("And", r.NamedParameters.Select(p => TypeName(p.ParameterType)))));

                foreach (Route route in routes)
                {
                    route.ApplyTo(service);
                }
            }
        }

        private static void Disambiguate(List<Route> routes, Func<Route, string> suffix)
        {
            foreach (IGrouping<string, Route> group in routes.GroupBy(r => r.Key).Where(g => g.Count() > 1).ToList())
            {
                foreach (Route route in group.Where(r => r.NamedParameters.Any()))
                {
                    route.Action = route.BaseAction.Length == 0 ? "by-" + suffix(route) : route.BaseAction + "-by-" + suffix(route);
                }
            }
        }

        private static string RemoveSuffix(string name, string suffix)
        {
            return name.EndsWith(suffix, StringComparison.Ordinal) && name.Length > suffix.Length
                ? name.Substring(0, name.Length - suffix.Length)
                : name;
        }

        private static string Pascal(string name)
        {
            return char.ToUpperInvariant(name[0]) + name.Substring(1);
        }

        private static string TypeName(Type type)
        {
            if (!type.IsGenericType)
            {
                return type.Name;
            }

            return type.Name.Substring(0, type.Name.IndexOf('`')) + "Of" + string.Join("And", type.GetGenericArguments().Select(TypeName));
        }

        /// <summary>
        /// "OrdersAdmin" -> "orders-admin", "SPSAdmin" -> "sps-admin".
        /// </summary>
        public static string ToKebabCase(string name)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (char.IsUpper(c))
                {
                    bool afterWord = i > 0 && (char.IsLower(name[i - 1]) || char.IsDigit(name[i - 1]));
                    bool endsAcronym = i > 0 && char.IsUpper(name[i - 1]) && i + 1 < name.Length && char.IsLower(name[i + 1]);
                    if (afterWord || endsAcronym)
                    {
                        builder.Append('-');
                    }

                    builder.Append(char.ToLowerInvariant(c));
                }
                else
                {
                    builder.Append(c);
                }
            }

            return builder.ToString();
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid);
        }

        private sealed class Route
        {
            private readonly ActionModel _action;

            public Route(ActionModel action)
            {
                _action = action;
                string name = RemoveSuffix(action.ActionMethod.Name, "Async");
                string firstWord = Regex.Match(name, "^[A-Z][a-z0-9]*").Value;
                // Only Get, Update and Delete choose a verb in this stub. In ABP, Put also gives
                // PUT, Remove also gives DELETE and Patch gives PATCH, while here all three give
                // POST.
                Verb = firstWord == "Get" ? "GET" : firstWord == "Update" ? "PUT" : firstWord == "Delete" ? "DELETE" : "POST";
                // GetListAsync keeps "list" here and is served at /api/app/{service}/list. ABP
                // strips the whole GetList prefix, along with Add, Remove, Post, Put and Patch, so
                // it serves that method at /api/app/{service}.
                BaseAction = ToKebabCase(ActionlessWords.Contains(firstWord) ? name.Substring(firstWord.Length) : name);
                Action = BaseAction;
                HasId = action.Parameters.Any(IsId);
                NamedParameters = action.Parameters.Where(p => !IsId(p) && p.ParameterType != typeof(CancellationToken)).ToList();
            }

            public string Verb { get; }

            public string BaseAction { get; }

            public string Action { get; set; }

            public bool HasId { get; }

            public List<ParameterModel> NamedParameters { get; }

            public string Key => Verb + " " + Template("");

            public void ApplyTo(string service)
            {
                string template = Template(service);
                // Keep the first selector: its endpoint metadata carries the method's attributes ([Authorize]...).
                SelectorModel selector = _action.Selectors.FirstOrDefault() ?? new SelectorModel();
                _action.Selectors.Clear();
                _action.Selectors.Add(selector);
                // Any route already set on the method by an attribute is replaced with the
                // conventional one here. ABP leaves a selector that already has an attribute route
                // unchanged.
                selector.AttributeRouteModel = new AttributeRouteModel(new RouteAttribute(template));
                RemoveAll(selector.ActionConstraints, c => c is HttpMethodActionConstraint);
                RemoveAll(selector.EndpointMetadata, m => m is HttpMethodMetadata);
                selector.ActionConstraints.Add(new HttpMethodActionConstraint(new[] { Verb }));
                selector.EndpointMetadata.Add(new HttpMethodMetadata(new[] { Verb }));

                bool bodyTaken = Verb == "GET" || Verb == "DELETE";
                foreach (ParameterModel parameter in _action.Parameters)
                {
                    if (parameter.BindingInfo?.BindingSource != null || parameter.ParameterType == typeof(CancellationToken))
                    {
                        continue;
                    }

                    BindingSource source = BindingSource.Query;
                    if (IsId(parameter))
                    {
                        source = BindingSource.Path;
                    }
                    else if (!bodyTaken && !IsSimple(parameter.ParameterType))
                    {
                        source = BindingSource.Body;
                        bodyTaken = true;
                    }

                    parameter.BindingInfo = new BindingInfo { BindingSource = source };
                }
            }

            private string Template(string service)
            {
                string template = "api/app/" + service;
                if (HasId)
                {
                    template += "/{id}";
                }

                return Action.Length == 0 ? template : template + "/" + Action;
            }

            private static void RemoveAll<T>(IList<T> list, Func<T, bool> match)
            {
                foreach (T item in list.Where(match).ToList())
                {
                    list.Remove(item);
                }
            }

            private static bool IsId(ParameterModel parameter)
            {
                return parameter.ParameterName == "id" && IsSimple(parameter.ParameterType);
            }
        }
    }
}
