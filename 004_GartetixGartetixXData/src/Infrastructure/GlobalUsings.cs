// The usings that files written for implicit usings rely on.
global using System;
global using System.Collections.Generic;
global using System.Linq;
