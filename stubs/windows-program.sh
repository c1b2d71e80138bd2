#!/bin/sh
# Stand-in for the Windows programs WLCBootstrapper starts: the driver installers
# (Drivers\...\Install64.exe / Install86.exe), cmd.exe (sc failure ...) and schtasks.exe. The build
# copies it under those names into the output folder (see WLCBootstrapper/WLCBootstrapper.csproj);
# Mono runs the installers by their path and finds cmd.exe and schtasks.exe in the current folder.
# It installs and schedules nothing: it records the command line it was given, one line
# "<program> <arguments>", appended to the file WLC_STUB_LOG names, or to standard error.
printf '%s\n' "$0 $*" >> "${WLC_STUB_LOG:-/dev/stderr}"
