// The usings every file of the data layer can rely on.
global using System;
global using System.Collections.Generic;
global using System.Linq;
