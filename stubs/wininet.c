/* Stand-in for the Windows wininet.dll, which Mono lacks: it exports only the
   InternetGetConnectedState that App.Network.ConnectionChecker calls, and reports connected. */
int InternetGetConnectedState(int *flags, int reserved)
{
	(void)reserved;
	if (flags)
	{
		*flags = 0;
	}
	return 1;
}
