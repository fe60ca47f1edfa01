using System.Text;

namespace Sysavik.NetViewer.Plugins.API;

//==============================================================================
// Класс для работы с макросами в landed.conf
//==============================================================================
public static class MacroProcessor
{
    //-------------------------------------------
    // Замена макросов в шаблоне
    // Параметры:
    // callback delegate(string macro, StringBuilder sb)
    // Если macro известен, то возвращается true и строка замены записывается в sb
    // Неизвестные макросы заменяемтся путем вставки имени как есть
    //-------------------------------------------
    public static string ReplaceMacros(string template, MacroProcessorCallback callback)
    {
        // Null, empty, or a template with no '%' comes back unchanged.
        if (string.IsNullOrEmpty(template) || (template.IndexOf('%', 0) < 0))
            return template;

        var sb = new StringBuilder();
        var macrosBuilder = new StringBuilder();
        bool isMacros = false;

        foreach (var c in template)
        {
            // A '%' closes a non-empty name or else opens a new one, so an empty pair is erased:
            // "a%%b" gives "a%b".
            if (c == '%')
            {
                if (isMacros && (macrosBuilder.Length > 0))
                {
                    // The callback appends the replacement itself. On false, the name is put back
                    // with both '%'.
                    if (!callback(macrosBuilder.ToString(), sb))
                    {
                        sb.Append('%');
                        sb.Append(macrosBuilder);
                        sb.Append('%');
                    }

                    isMacros = false;
                } 
                else
                {
                    isMacros = true;
                    macrosBuilder.Clear();
                }
            }
            else if (char.IsLetterOrDigit(c) || (c == '_') || (c == '-'))
            {
                if (isMacros)
                    macrosBuilder.Append(c);
                else
                    sb.Append(c);
            }
            else
            {
                //-- Стираем пустые макросы, т.к.  LEXICON.CHR неправильно обрабатывает строки вида:
                //http://%1/
                //http://%%/
                //------------------------------
                if (isMacros)
                {
                    isMacros = false;
                    sb.Append('%');
                    sb.Append(macrosBuilder);
                }
                //------------------------------
                sb.Append(c);
            }
        }

        // A name still open at the end is kept as is: "100%" stays "100%".
        if (isMacros)
        {
            sb.Append('%');
            sb.Append(macrosBuilder);
        }

        return sb.ToString();
    }
}
