namespace DORRIVIO.ConfigurationTool.Domain.ValidationRules {
    /// <summary>
    /// The port rule of CommSerial, for callers that hold only a port name.
    /// </summary>
    public static class CommSerialRules {
        public static bool ValidatePort(string port) {
            // Checking the first 3 chars should be enough to verify
            // at least a prequalified port for use
            if (port == null || port.Length < 4) {
                return false;
            } else {
                // The prefix check is case-sensitive, so "com5" fails; the length check above
                // requires at least one character after "COM".
                if (port.Substring(0, 3) != "COM") {
                    return false;
                }
            }

            // Spaces are rejected here because int.TryParse would otherwise accept "COM 5" by
            // skipping leading whitespace.
            if (port.Contains(" ")) {
                return false;
            }

            // ensure it isn't COM 0 but is COM 1 - 255
            int portNumber;
            // Everything after "COM" must parse as an int; "COMx" fails, and "COM-1" parses but is
            // rejected by the range check.
            if (!int.TryParse(port.Substring(3), out portNumber)) {
                return false;
            } else {
                // Accepts COM1 to COM255 only: "COM0" and "COM256" fail, "COM12" passes.
                return portNumber > 0 && portNumber < 256;
            }
        }
    }
}
