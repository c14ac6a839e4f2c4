/*
 * Turns schema and operation names into PascalCase identifiers. NodeModelName picks a strategy by
 * the first feature it finds: a dot, then an underscore, then a lowercase first letter.
 * ToClassName strips one trailing API suffix, splits on hyphens and underscores, and capitalizes
 * each piece. Null or empty input comes back unchanged, except that ToClassName returns null.
 */
using App.Descriptors;
using System;
using System.Linq;

namespace Converters
{
    /// <summary>
    /// Spring 命名规则适配器
    /// </summary>
    internal class NameConverter : INameSanitizer
    {
        /// <summary>
        /// "Hello" stays as it is, and an all-capitals word has its tail lowered ("HTTP" becomes
        /// "Http"). Anything else only gets its first letter raised ("userId" becomes "UserId").
        /// Digits count as neither case, so "HTTP2" misses the all-capitals branch and stays
        /// "HTTP2".
        /// </summary>
        public string Capitalize(string name)
        {
            // 基本转换：首字母大写
            if (string.IsNullOrEmpty(name)) return name;
            if (name.Length > 1 && char.IsUpper(name[0]) && char.IsLower(name[1]))
                return name;
            
            // 如果是全大写，转换为驼峰
            if (name.All(char.IsUpper))
            {
                return char.ToUpper(name[0]) + name.Substring(1).ToLower();
            }
            
            // 如果是全小写，转换为驼峰
            if (name.All(char.IsLower))
            {
                return char.ToUpper(name[0]) + name.Substring(1);
            }
            
            return char.ToUpper(name[0]) + name.Substring(1);
        }

        /// <summary>
        /// The order of the checks decides the result: "a_b.c" goes to the dot rules despite its
        /// underscore. A name led by an uppercase letter or by a digit is returned as it is.
        /// </summary>
        public string NodeModelName(string name)
        {
            if (string.IsNullOrEmpty(name)) return name;

            // 首先处理包含点号、下划线或连字符的情况（必须在首字母大写之前处理）
            if (name.Contains('.'))
            {
                return HandleDotSeparated(name);
            }

            if (name.Contains('_'))
            {
                return HandleUnderscoreSeparated(name);
            }

            // 然后处理首字母小写的情况（必须在首字母大写之前处理）
            if (char.IsLower(name[0]))
            {
                return HandleLowerCaseFirst(name);
            }

            // 最后处理其他情况（已经大写的保持不变）
            return name;
        }

        /// <summary>
        /// 处理带扩展名的方法名
        /// </summary>
        public string ToClassName(string methodName)
        {
            // Only the first matching suffix is cut. The spaced, hyphenated and underscored forms
            // come before the bare "Api"/"API", so "user-profile API" loses its space too and ends
            // as "UserProfile".
            if (string.IsNullOrEmpty(methodName)) return null;
            
            // 移除常见的后缀
            var suffixes = new[] { " API", " Api", " api", "-API", "-Api", "-api", "_API", "_Api", "_api", "Api", "API" };
            foreach (var suffix in suffixes)
            {
                if (methodName.EndsWith(suffix))
                {
                    methodName = methodName.Substring(0, methodName.Length - suffix.Length);
                    break;
                }
            }

            // 单词分割处理
            if (methodName.Contains("-") || methodName.Contains("_"))
            {
                // Empty pieces are dropped, so "a--b" gives "AB".
                var parts = methodName.Split(new[] { '-', '_' }, StringSplitOptions.RemoveEmptyEntries);
                methodName = string.Join("", parts.Select(part => Capitalize(part)));
            }
            else
            {
                methodName = Capitalize(methodName);
            }

            return methodName;
        }

        /// <summary>
        /// Three or more parts skip the prefix rules and are simply joined after conversion, so
        /// "a.b.c" becomes "ABC".
        /// </summary>
        private string HandleDotSeparated(string str)
        {
            var parts = str.Split('.');
            if (parts.Length == 2)
            {
                return ConvertWithSpecialRules(parts[0], parts[1]);
            }
            return string.Join("", parts.Select(part => ConvertPartWithUnderscore(part)));
        }

        /// <summary>
        /// The prefix checks compare the raw first part, so only lowercase "terminal" matches. For
        /// example, "terminal.status" gives "TerminalStatusStatus" and "deleted_terminal.status"
        /// gives "TerminalStatusDeletedStatus".
        /// </summary>
        private string ConvertWithSpecialRules(string firstPart, string secondPart)
        {
            // 对第一部分进行转换（支持下划线分割）
            var firstConverted = ConvertPartWithUnderscore(firstPart);
            
            // 对第二部分进行转换
            var secondConverted = ConvertPartWithUnderscore(secondPart);
            
            // 特殊规则：第一部分为 terminal 时，第二部分需要重复
            if (firstPart == "terminal")
            {
                return firstConverted + secondConverted + secondConverted;
            }
            
            // 特殊规则：第一部分为 deleted_terminal 时需要特殊处理
            if (firstPart == "deleted_terminal")
            {
                // 确保 terminal 是首字母大写的
                return "Terminal" + secondConverted + "Deleted" + secondConverted;
            }
            
            return firstConverted + secondConverted;
        }

        /// <summary>
        /// With underscores, each piece has its tail lowered ("my_URL" becomes "MyUrl"); without
        /// them, ConvertPart keeps the tail's case ("myURL" becomes "MyURL").
        /// </summary>
        private string ConvertPartWithUnderscore(string part)
        {
            if (part.Contains('_'))
            {
                var subParts = part.Split('_');
                return string.Join("", subParts.Select(subPart =>
                    string.IsNullOrEmpty(subPart) ? "" : char.ToUpper(subPart[0]) + subPart.Substring(1).ToLowerInvariant()));
            }
            return ConvertPart(part);
        }

        private string ConvertPart(string part)
        {
            if (string.IsNullOrEmpty(part)) return "";
            // 只有首字母大写，其余部分保持不变
            return char.ToUpper(part[0]) + part.Substring(1);
        }

        /// <summary>
        /// Unlike the dot path, a piece already in mixed case such as "UserId" is kept whole. Other
        /// pieces are lowered after their first letter, so "HTTP_status" becomes "HttpStatus".
        /// </summary>
        private string HandleUnderscoreSeparated(string str)
        {
            var parts = str.Split('_');
            return string.Join("", parts.Select(part =>
            {
                if (string.IsNullOrEmpty(part)) return "";
                // 已是首字母大写且含小写字母的单词保持原样
                if (char.IsUpper(part[0]) && part.Length > 1 && part.Skip(1).Any(char.IsLower))
                    return part;
                return char.ToUpper(part[0]) + part.Substring(1).ToLowerInvariant();
            }));
        }

        /// <summary>
        /// These primitive names stay lowercase rather than becoming "String" or "Number", while
        /// any other lowercase-led name such as "pet" becomes "Pet".
        /// </summary>
        private string HandleLowerCaseFirst(string str)
        {
            // 基础类型名保持原样
            if (str == "any" || str == "string" || str == "number" || str == "boolean" ||
                str == "void" || str == "never" || str == "unknown" || str == "object")
            {
                return str; // 保持原样
            }

            // 只有首字母大写，其余部分保持原样
            return char.ToUpper(str[0]) + str.Substring(1);
        }
    }
}
