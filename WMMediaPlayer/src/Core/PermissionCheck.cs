/*
 * Holds rules per type as lambda expressions. The constructor registers one rule for
 * MediaFileModel that allows only files under 2560 wide and under 1440 high, so 1920x1080 passes
 * and 2560x1440 fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using WMMediaPlayer.Infrastructure;

namespace WMMediaPlayer.Core
{
    public class PermissionCheck : IPermissionCheck
    {

        List<LambdaExpression> expressions = new List<LambdaExpression>();

        public PermissionCheck() {
            Expression<Func<MediaFileModel, bool>> e = v => v.VideoWidth < 2560 && v.VideoHeight < 1440;

            expressions.Add(e);

        }
        public bool IsOKForNomalUser<T>(T t)
        {
            // Matches the exact runtime type. A type with no rule, a subclass included, is
            // allowed.
            var e = expressions.FirstOrDefault(v=> v.Parameters[0].Type == t.GetType());
            
            if (e == null)
            {
                return true;
            }
            return (bool)e.Compile().DynamicInvoke(t);
        }
        
    }
}
