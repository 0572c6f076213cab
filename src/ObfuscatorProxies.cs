// Proxies the obfuscator put in place of real calls; each member hands on to the call it stands for.
using System;

// start path

// source reader

// migration service

// target jobs

