/*
 * Turns a string-keyed dictionary into JSON-style text. Nested Dictionary<string, object> values
 * are written recursively, and any other value, numbers included, becomes a quoted ToString
 * result. For example, a:1 gives { "a": "1" }, and an empty dictionary gives "{  }".
 */
using System.Collections.Generic;
using System.Text;

public static class JsonUtils
{
	public static string ToJsonString(Dictionary<string, object> parameters)
	{
		var sb = new StringBuilder();
		Dictionary<string, object>.Enumerator enumerator = parameters.GetEnumerator();

		sb.Append("{ ");
		if ( enumerator.MoveNext() )
		{
			while ( true )
			{
				sb.Append("\"");
				sb.Append(enumerator.Current.Key);
				sb.Append("\": ");

				// Only the exact Dictionary<string, object> type recurses; a null value takes the
				// quoted branch and appears as empty quotes.
				if (enumerator.Current.Value != null && enumerator.Current.Value.GetType() == typeof(Dictionary<string, object>))
				{
					sb.Append(ToJsonString(enumerator.Current.Value as Dictionary<string, object>) );
				}
				else
				{
					sb.Append("\"");
					sb.Append(enumerator.Current.Value);
					sb.Append("\"");
				}

				if ( enumerator.MoveNext() )
				{
					sb.Append(", ");
				}
				else
				{
					break;
				}
			}
		}
		sb.Append(" }");

		return sb.ToString();
	}
}
