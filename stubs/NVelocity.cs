// Stand-in for NVelocity, which NuGet does not serve. It holds only what
// IxdaVia.Common.Helper.VelocityHelper calls, and the part of the Velocity template language that
// the site's templates use: $name, $!name, ${name}, property paths and method calls
// ($item.Info_Title, $StringUtils.SafeRequest($x, 1, 0)), #foreach($x in $list) ... #end and
// #if($x) ... #else ... #end. Any other text, a lone $ or # among it, is written as it stands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace NVelocity
{
    public class VelocityContext
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public object Put(string key, object value)
        {
            Values[key] = value;
            return value;
        }
    }

    public class VelocityEngine
    {
        /// <summary>
        /// Merges template with the context's values into writer; a template with a directive
        /// left open throws.
        /// </summary>
        public bool Evaluate(VelocityContext context, TextWriter writer, string logTag, string template)
        {
            Parser parser = new Parser(template);
            List<object> nodes = parser.Block();
            if (parser.Closer != null)
            {
                // Real NVelocity reports template syntax errors with its ParseErrorException; this
                // stub throws InvalidOperationException instead, here and from Parser.Error.
                throw new InvalidOperationException(logTag + ": " + parser.Closer + " without #foreach or #if");
            }
            Render(nodes, context, writer);
            return true;
        }

        private static void Render(List<object> nodes, VelocityContext context, TextWriter writer)
        {
            foreach (object node in nodes)
            {
                Reference reference = node as Reference;
                Directive directive = node as Directive;
                if (reference != null)
                {
                    object value = reference.Value(context);
                    writer.Write(value != null ? value.ToString() : (reference.Silent ? string.Empty : reference.Text));
                }
                else if (directive == null)
                {
                    writer.Write((string)node);
                }
                else if (directive.Variable == null)
                {
                    object value = directive.Subject.Value(context);
                    bool truth = value is bool ? (bool)value : value != null;
                    Render(truth ? directive.Body : directive.Else, context, writer);
                }
                else
                {
                    IEnumerable items = directive.Subject.Value(context) as IEnumerable;
                    if (items == null)
                    {
                        continue;
                    }
                    object saved;
                    bool had = context.Values.TryGetValue(directive.Variable, out saved);
                    // Real NVelocity also sets $velocityCount on each pass of #foreach; this stub
                    // sets only the loop variable, so a template reading $velocityCount gets it
                    // written out as it stands.
                    foreach (object item in items)
                    {
                        context.Values[directive.Variable] = item;
                        Render(directive.Body, context, writer);
                    }
                    context.Values.Remove(directive.Variable);
                    if (had)
                    {
                        context.Values[directive.Variable] = saved;
                    }
                }
            }
        }

        /// <summary>
        /// #foreach (Variable set) or #if (Variable null).
        /// </summary>
        private class Directive
        {
            public string Variable;
            public Reference Subject;
            public List<object> Body;
            public List<object> Else = new List<object>();
        }

        /// <summary>
        /// A name and the property or method steps after it: each step's name, and its argument
        /// list, null for a property.
        /// </summary>
        private class Reference
        {
            public bool Silent;
            public string Text;
            public string Name;
            public List<KeyValuePair<string, List<object>>> Steps = new List<KeyValuePair<string, List<object>>>();

            public object Value(VelocityContext context)
            {
                object value;
                context.Values.TryGetValue(Name, out value);
                foreach (KeyValuePair<string, List<object>> step in Steps)
                {
                    if (value == null)
                    {
                        return null;
                    }
                    value = step.Value == null ? Property(value, step.Key) : Call(value, step.Key, step.Value, context);
                }
                return value;
            }

            private static object Property(object target, string name)
            {
                PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property.GetValue(target, null);
                }
                IDictionary map = target as IDictionary;
                return map != null ? map[name] : null;
            }

            private static object Call(object target, string name, List<object> args, VelocityContext context)
            {
                object[] values = new object[args.Count];
                for (int i = 0; i < args.Count; i++)
                {
                    Reference reference = args[i] as Reference;
                    values[i] = reference != null ? reference.Value(context) : args[i];
                }
                foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    if (method.Name != name || parameters.Length != values.Length)
                    {
                        continue;
                    }
                    for (int i = 0; i < values.Length; i++)
                    {
                        if (values[i] != null && !parameters[i].ParameterType.IsInstanceOfType(values[i]))
                        {
                            values[i] = Convert.ChangeType(values[i], parameters[i].ParameterType);
                        }
                    }
                    return method.Invoke(method.IsStatic ? null : target, values);
                }
                return null;
            }
        }

        private class Parser
        {
            private readonly string _text;
            private int _at;

            /// <summary>
            /// "#end" or "#else" when Block stopped at one, null at the end of the text.
            /// </summary>
            public string Closer;

            public Parser(string text)
            {
                _text = text;
            }

            public List<object> Block()
            {
                List<object> nodes = new List<object>();
                StringBuilder text = new StringBuilder();
                Closer = null;
                while (_at < _text.Length)
                {
                    int start = _at;
                    object node = null;
                    if (_text[_at] == '$')
                    {
                        node = ReferenceAt();
                    }
                    else if (Match("#end"))
                    {
                        Closer = "#end";
                        SkipNewline();
                    }
                    else if (Match("#else"))
                    {
                        Closer = "#else";
                        SkipNewline();
                    }
                    else if (Match("#foreach"))
                    {
                        node = Foreach();
                    }
                    else if (Match("#if"))
                    {
                        node = If();
                    }
                    if (node == null && Closer == null)
                    {
                        _at = start + 1;
                        text.Append(_text[start]);
                        continue;
                    }
                    if (text.Length > 0)
                    {
                        nodes.Add(text.ToString());
                        text.Length = 0;
                    }
                    if (Closer != null)
                    {
                        return nodes;
                    }
                    nodes.Add(node);
                }
                if (text.Length > 0)
                {
                    nodes.Add(text.ToString());
                }
                return nodes;
            }

            private Directive Foreach()
            {
                Directive directive = new Directive();
                Expect("(");
                directive.Variable = ExpectReference().Name;
                Expect("in");
                directive.Subject = ExpectReference();
                Expect(")");
                SkipNewline();
                directive.Body = Body("#foreach");
                if (Closer != null)
                {
                    throw Error("#else inside #foreach");
                }
                return directive;
            }

            private Directive If()
            {
                Directive directive = new Directive();
                Expect("(");
                directive.Subject = ExpectReference();
                Expect(")");
                SkipNewline();
                directive.Body = Body("#if");
                if (Closer == "#else")
                {
                    directive.Else = Body("#if");
                    if (Closer != null)
                    {
                        throw Error("a second #else");
                    }
                }
                return directive;
            }

            /// <summary>
            /// The nodes up to #end (Closer then null) or #else (Closer left "#else").
            /// </summary>
            private List<object> Body(string directive)
            {
                List<object> nodes = Block();
                if (Closer == null)
                {
                    throw Error(directive + " without #end");
                }
                if (Closer == "#end")
                {
                    Closer = null;
                }
                return nodes;
            }

            /// <summary>
            /// A reference at _at, or null (and _at unmoved) when the $ starts none.
            /// </summary>
            private Reference ReferenceAt()
            {
                int start = _at;
                Reference reference = new Reference();
                if (!Match("$"))
                {
                    return null;
                }
                reference.Silent = Match("!");
                bool braced = Match("{");
                reference.Name = Name();
                if (reference.Name == null)
                {
                    _at = start;
                    return null;
                }
                while (_at + 1 < _text.Length && _text[_at] == '.' && IsNameStart(_text[_at + 1]))
                {
                    _at++;
                    string step = Name();
                    List<object> args = null;
                    if (Match("("))
                    {
                        args = new List<object>();
                        SkipSpace();
                        while (!Match(")"))
                        {
                            args.Add(Argument());
                            SkipSpace();
                            Match(",");
                            SkipSpace();
                        }
                    }
                    reference.Steps.Add(new KeyValuePair<string, List<object>>(step, args));
                }
                if (braced && !Match("}"))
                {
                    _at = start;
                    return null;
                }
                reference.Text = _text.Substring(start, _at - start);
                return reference;
            }

            private object Argument()
            {
                SkipSpace();
                if (_at >= _text.Length)
                {
                    throw Error("a call without )");
                }
                char first = _text[_at];
                if (first == '$')
                {
                    return ExpectReference();
                }
                if (first == '"' || first == '\'')
                {
                    int end = _text.IndexOf(first, _at + 1);
                    if (end < 0)
                    {
                        throw Error("a string without its closing quote");
                    }
                    string value = _text.Substring(_at + 1, end - _at - 1);
                    _at = end + 1;
                    return value;
                }
                int start = _at;
                while (_at < _text.Length && (char.IsLetterOrDigit(_text[_at]) || _text[_at] == '-'))
                {
                    _at++;
                }
                string word = _text.Substring(start, _at - start);
                int number;
                if (int.TryParse(word, out number))
                {
                    return number;
                }
                if (word == "true" || word == "false")
                {
                    return word == "true";
                }
                throw Error("an argument that is not a reference, string, number or true/false");
            }

            private string Name()
            {
                if (_at >= _text.Length || !IsNameStart(_text[_at]))
                {
                    return null;
                }
                int start = _at;
                while (_at < _text.Length && (char.IsLetterOrDigit(_text[_at]) || _text[_at] == '_' || _text[_at] == '-'))
                {
                    _at++;
                }
                return _text.Substring(start, _at - start);
            }

            private static bool IsNameStart(char c)
            {
                return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '_';
            }

            private bool Match(string word)
            {
                if (string.CompareOrdinal(_text, _at, word, 0, word.Length) != 0)
                {
                    return false;
                }
                _at += word.Length;
                return true;
            }

            /// <summary>
            /// A directive's own line break is not written, as in Velocity.
            /// </summary>
            private void SkipNewline()
            {
                if (!Match("\r\n"))
                {
                    Match("\n");
                }
            }

            private void SkipSpace()
            {
                while (_at < _text.Length && char.IsWhiteSpace(_text[_at]))
                {
                    _at++;
                }
            }

            private void Expect(string word)
            {
                SkipSpace();
                if (!Match(word))
                {
                    throw Error("\"" + word + "\" expected");
                }
            }

            private Reference ExpectReference()
            {
                SkipSpace();
                Reference reference = ReferenceAt();
                if (reference == null)
                {
                    throw Error("a $reference expected");
                }
                return reference;
            }

            private Exception Error(string what)
            {
                return new InvalidOperationException("Template error at " + _at + ": " + what);
            }
        }
    }
}
