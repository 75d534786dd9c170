#!/usr/bin/env bash
# Stand-in for a USB stick: a ~400 MB ext2 image file, loop-mounted so that the program's
# DriveInfo.GetDrives() lists it as a drive (the USB write wants 300,000,000 bytes free).
# Needs root (mount). Usage:
#   bash stubs/usb-stick.sh mount [image] [mount point]    # default /tmp/tsusb.img on /media/TSUSB
#   bash stubs/usb-stick.sh umount [image] [mount point]
set -euo pipefail
action="${1:-mount}"
image="${2:-/tmp/tsusb.img}"
point="${3:-/media/TSUSB}"
case "$action" in
  mount)
    if [ ! -f "$image" ]; then
      truncate -s 400M "$image"
      mkfs.ext2 -q -F "$image"
    fi
    mkdir -p "$point"
    mountpoint -q "$point" || mount -o loop "$image" "$point"
    echo "USB stick mounted on $point"
    ;;
  umount)
    mountpoint -q "$point" && umount "$point"
    echo "USB stick removed from $point"
    ;;
  *)
    echo "usage: $0 mount|umount [image] [mount point]" >&2
    exit 2
    ;;
esac
