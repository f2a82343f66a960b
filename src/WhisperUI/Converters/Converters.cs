/*
 * Two one-way XAML value converters: one picks between two glyph codes by a boolean, the other
 * reshapes a sentence or a comma list into display text. Neither converts back.
 */
using System;
using System.Linq;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml.Data;

namespace WhisperUI
{
    public class BoolToGlyphConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // The parameter must have exactly two parts joined by one underscore, the true case
            // first and the false case second. For example, "A_B" yields A's glyph for true and
            // B's for false. Any other part count throws, and each chosen part goes through
            // TryUniCode.
            var args = parameter.ToString().Split('_');
            if (args.Length != 2)
            {
                throw new InvalidOperationException();
            }

            // The value is cast straight to bool, so the binding must supply a boolean.
            if ((bool)value)
            {
                return args[0].TryUniCode();
            }
            return args[1].TryUniCode();
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
    }

    public class SplitToLinesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // Null or empty text is returned unchanged. With any non-empty parameter, only the
            // first non-blank period-split piece is kept, with the period added back. Without a
            // parameter, the comma-split pieces are trimmed and stacked one per line.
            if (value?.ToString() is string val && !string.IsNullOrEmpty(val))
            {
                if (parameter?.ToString() is string param && !string.IsNullOrEmpty(param))
                {
                    string[] strs = val.SplitChar(".", StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToArray();

                    if (strs.Length > 0)
                    {
                        return strs.FirstOrDefault() + ".";
                    }
                }
                else
                {
                    string[] strs = val.SplitChar(",", StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToArray();

                    if (strs.Length > 0)
                    {
                        return string.Join(Environment.NewLine, strs);
                    }
                }
            }
            // Also reached when splitting leaves no non-blank pieces, so the original value passes
            // through.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
    }
}
