using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace LANDETRO.WebMonitor.UI.Tests
{
    /// <summary>
    /// A page's forms and links used as a browser uses them: the page rendered by PageHost.Pages,
    /// the script it carries (_SettingsScript) run by a JavaScript interpreter over a few stand-ins
    /// of the browser's objects (the form, FormData, XMLHttpRequest, the document), whose requests
    /// go to the same host in the same session. Each call answers what the user then sees: the
    /// text the script put in the page, "reloaded" when it loads the page again, or, after "left
    /// the page for: ", the page that a form's own submission answers.
    /// </summary>
    public static class PageScript
    {
        private const string Browser = @"
            var reloaded = false, sent = false, elements = {};
            function FormData(form) {
                this.entries = form ? form.fields.filter(function (f) { return !f.disabled; }).map(function (f) { return [f.name, f.value]; }) : [];
            }
            FormData.prototype.append = function (name, value) { this.entries.push([name, value]); };
            function URLSearchParams(data) { this.data = data; }
            URLSearchParams.prototype.toString = function () {
                return this.data.entries.map(function (e) { return encodeURIComponent(e[0]) + '=' + encodeURIComponent(e[1]); }).join('&');
            };
            function XMLHttpRequest() { this.headers = {}; }
            XMLHttpRequest.prototype.open = function (method, url) { this.method = method; this.url = url; };
            XMLHttpRequest.prototype.setRequestHeader = function (name, value) { this.headers[name] = value; };
            XMLHttpRequest.prototype.getResponseHeader = function () { return this.contentType; };
            XMLHttpRequest.prototype.send = function (body) {
                sent = true;
                var answer = host(this.method, this.url, body instanceof FormData ? new URLSearchParams(body).toString() : body || '', !!this.headers['X-Requested-With']);
                this.status = answer[0]; this.contentType = answer[1]; this.responseText = answer[2];
                this.onload();
            };
            function element(id) { return { id: id, innerHTML: null, className: '' }; }
            var document = {
                getElementById: function (id) { return id ? elements[id] || (elements[id] = element(id)) : null; },
                createElement: function () { return element(''); },
                addEventListener: function () { }
            };
            var location = { reload: function () { reloaded = true; } }, window = { location: location };
            function confirm() { return true; }
            function makeForm(attributes, fields) {
                var form = { fields: fields, elements: fields.slice(), parentNode: element('parent'), box: null };
                fields.forEach(function (f) { form.elements[f.name] = form[f.name] = f; });
                form.method = (attributes.method || 'get').toLowerCase();
                form.action = attributes.action;
                form.getAttribute = function (name) { return attributes[name] === undefined ? null : attributes[name]; };
                form.querySelector = function () { return null; };
                form.querySelectorAll = function (selector) { return fields.filter(function (f) { return f.className == selector.split('.')[1]; }); };
                form.appendChild = function (child) { return form.box = child; };
                return form;
            }
            function submit(form, handler, event) {
                if (handler.call(form, event) === false || sent) {
                    return seen(form);
                }
                var data = new URLSearchParams(new FormData(form)).toString(), get = form.method == 'get';
                return 'left the page for: ' + host(get ? 'GET' : 'POST', get ? form.action + '?' + data : form.action, get ? '' : data, false)[2];
            }
            function seen(form) {
                var texts = Object.keys(elements).map(function (id) { return elements[id].innerHTML; })
                    .concat([form && form.box && form.box.innerHTML, form && form.parentNode.innerHTML]).filter(function (t) { return t != null; });
                return texts.length ? texts.join(' ') : reloaded ? 'reloaded' : '';
            }";

        /// <summary>
        /// Submits the form of the page whose action path holds action (with the submit button
        /// whose value is button, if given): its onsubmit script runs, and unless it sent the form
        /// itself, the browser sends it. Its fields are sent as rendered but those given in pairs
        /// of name and value.
        /// </summary>
        public static string Submit(string page, string action, string button = null, params string[] fields)
        {
            string html = PageHost.Pages.Send("GET", page);
            Match form = Regex.Matches(html, "<form\\b([^>]*)>([\\s\\S]*?)</form>").Cast<Match>()
                .First(m => Regex.IsMatch(Attributes(m.Groups[1].Value)["action"], "/" + action + "(\\?|$)"));
            var attributes = Attributes(form.Groups[1].Value);
            string submitter = button == null ? "null" : "{ name: '', value: " + Json(button) + ", getAttribute: function () { return "
                + Json(Regex.Match(form.Groups[2].Value, "value=\"" + Regex.Escape(button) + "\" formaction=\"([^\"]*)\"").Groups[1].Value) + "; } }";
            return Run(html, "submit(makeForm(" + Json(attributes) + ", " + Json(Fields(form.Groups[2].Value, fields)) + "), function (event) { "
                + (attributes.ContainsKey("onsubmit") ? attributes["onsubmit"] : string.Empty) + " }, { submitter: " + submitter + " });");
        }

        /// <summary>Follows the link of the page (an element whose onclick holds action) as its onclick does.</summary>
        public static string Click(string page, string action)
        {
            string html = PageHost.Pages.Send("GET", page);
            var link = Attributes(Regex.Matches(html, "<a\\b([^>]*)>").Cast<Match>().Select(m => m.Groups[1].Value)
                .First(a => a.Contains(action) && a.Contains("onclick=")));
            return Run(html, "(function () { " + link["onclick"] + " }).call({ href: " + Json(link["href"]) + " }); seen(null);");
        }

        private static string Run(string html, string code)
        {
            var engine = new Jint.Engine();
            engine.SetValue("host", new Func<string, string, string, bool, object[]>((method, url, body, ajax) =>
            {
                string answer = PageHost.Pages.Send(method, url, body, ajax);
                return new object[] { PageHost.Pages.Status, PageHost.Pages.ContentType, answer };
            }));
            engine.Execute(Browser);
            engine.Execute(Regex.Match(html, "<script type=\"text/javascript\">\\s*(function settingsSend[\\s\\S]*?)</script>").Groups[1].Value);
            return engine.Evaluate(code).ToString();
        }

        private static Dictionary<string, string> Attributes(string tag)
        {
            return Regex.Matches(tag, "([\\w-]+)=\"([^\"]*)\"").Cast<Match>()
                .GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => WebUtility.HtmlDecode(g.First().Groups[2].Value));
        }

        /// <summary>
        /// The fields a browser sends: inputs but buttons and unchecked boxes, and each list's
        /// chosen option; those given in pairs of name and value take the place of the rendered.
        /// </summary>
        private static List<Dictionary<string, string>> Fields(string form, string[] given)
        {
            var fields = new List<Dictionary<string, string>>();
            foreach (Match field in Regex.Matches(form, "<input\\b([^>]*)>|<select\\b([^>]*)>([\\s\\S]*?)</select>"))
            {
                var attributes = Attributes(field.Groups[1].Value + field.Groups[2].Value);
                string type = attributes.ContainsKey("type") ? attributes["type"] : "text";
                if (!attributes.ContainsKey("name") || type == "submit" || type == "file" || (type == "checkbox" || type == "radio") && !attributes.ContainsKey("checked"))
                {
                    continue;
                }
                string value = attributes.ContainsKey("value") ? attributes["value"] : string.Empty;
                if (field.Groups[3].Success)
                {
                    var options = Regex.Matches(field.Groups[3].Value, "<option\\b([^>]*)>([^<]*)").Cast<Match>().ToList();
                    var chosen = options.FirstOrDefault(o => o.Groups[1].Value.Contains("selected")) ?? options.FirstOrDefault();
                    var option = chosen == null ? null : Attributes(chosen.Groups[1].Value);
                    value = option == null ? string.Empty : option.ContainsKey("value") ? option["value"] : chosen.Groups[2].Value;
                }
                fields.Add(Field(attributes["name"], value, attributes.ContainsKey("class") ? attributes["class"] : string.Empty));
            }
            for (int i = 0; i < given.Length; i += 2)
            {
                fields.RemoveAll(f => f["name"] == given[i]);
                fields.Add(Field(given[i], given[i + 1], string.Empty));
            }
            return fields;
        }

        private static Dictionary<string, string> Field(string name, string value, string className)
        {
            return new Dictionary<string, string> { { "name", name }, { "value", value }, { "className", className } };
        }

        private static string Json(object value)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(value);
        }
    }
}
